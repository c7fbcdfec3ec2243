/*
 * Sets the display state and the lock state of five difficulty markers, from casual to giga, for
 * an event song. setEventMusicCurrentLevel overwrites all five states, so it must run before
 * setEventMusicAvailableLevel for NotExist to stick. setEventMusicLockedLevel sets lock states
 * independently, and each marker's own Update renders the stored values every frame.
 */
using UnityEngine;

public class C4_ShopUI_MusicLevelController : MonoBehaviour
{
    public C4_ShopUI_MusicLevelPrefabControl casual;
    public C4_ShopUI_MusicLevelPrefabControl normal;
    public C4_ShopUI_MusicLevelPrefabControl hard;
    
    public C4_ShopUI_MusicLevelPrefabControl mega;
    public C4_ShopUI_MusicLevelPrefabControl giga;   
    
    /// <summary>
    /// Marks as NotExist only the levels whose flag is false; a true flag leaves the state as it
    /// was, so this never brings a level back. Example: after current level HARD, passing false
    /// only for giga makes giga NotExist while the others stay Passed, Passed, Current, NotPassed.
    /// </summary>
    public void setEventMusicAvailableLevel(bool isCasualAvailable, bool isNormalAvailable, bool isHardAvailable, bool isMegaAvailable, bool isGigaAvailable)
    {
        if(!isCasualAvailable)
        {
            casual.state = C4_ShopUI_MusicLevelPrefabControl.State.NotExist;
        }

        if(!isNormalAvailable)
        {
            normal.state = C4_ShopUI_MusicLevelPrefabControl.State.NotExist;
        }

        if(!isHardAvailable)
        {
            hard.state = C4_ShopUI_MusicLevelPrefabControl.State.NotExist;
        }

        if (!isMegaAvailable)
        {
            mega.state = C4_ShopUI_MusicLevelPrefabControl.State.NotExist;
        }

        if (!isGigaAvailable)
        {
            giga.state = C4_ShopUI_MusicLevelPrefabControl.State.NotExist;
        }
    }

    /// <summary>
    /// Parameters mean locked, despite their names: true sets Locked, false sets NotLocked.
    /// </summary>
    public void setEventMusicLockedLevel(bool isCasualAvailable, bool isNormalAvailable, bool isHardAvailable, bool isMegaAvailable, bool isGigaAvailable)
    {
        // All five are reset first, so each call fully replaces the previous lock pattern. The
        // marker's Update clears Locked again for levels that are NotExist or Passed.
        casual.lockState = normal.lockState = hard.lockState = mega.lockState = giga.lockState = C4_ShopUI_MusicLevelPrefabControl.LockState.NotLocked;

        if (isCasualAvailable)
        {
            casual.lockState = C4_ShopUI_MusicLevelPrefabControl.LockState.Locked;
        }

        if (isNormalAvailable)
        {
            normal.lockState = C4_ShopUI_MusicLevelPrefabControl.LockState.Locked;
        }

        if (isHardAvailable)
        {
            hard.lockState = C4_ShopUI_MusicLevelPrefabControl.LockState.Locked;
        }

        if (isMegaAvailable)
        {
            mega.lockState = C4_ShopUI_MusicLevelPrefabControl.LockState.Locked;
        }

        if (isGigaAvailable)
        {
            giga.lockState = C4_ShopUI_MusicLevelPrefabControl.LockState.Locked;
        }
    }

    /// <summary>
    /// Levels below the current one become Passed, the current one becomes Current and the rest
    /// NotPassed. For example, MEGA gives Passed, Passed, Passed, Current, NotPassed.
    /// </summary>
    public void setEventMusicCurrentLevel(EMapLevelName currentLevel)
    {
        switch (currentLevel)
        {
            case EMapLevelName.BASIC:
                casual.state = C4_ShopUI_MusicLevelPrefabControl.State.Current;
                normal.state = C4_ShopUI_MusicLevelPrefabControl.State.NotPassed;
                hard.state = C4_ShopUI_MusicLevelPrefabControl.State.NotPassed;
                mega.state = C4_ShopUI_MusicLevelPrefabControl.State.NotPassed;
                giga.state = C4_ShopUI_MusicLevelPrefabControl.State.NotPassed;
                break;
            case EMapLevelName.NORMAL:
                casual.state = C4_ShopUI_MusicLevelPrefabControl.State.Passed;
                normal.state = C4_ShopUI_MusicLevelPrefabControl.State.Current;
                hard.state = C4_ShopUI_MusicLevelPrefabControl.State.NotPassed;
                mega.state = C4_ShopUI_MusicLevelPrefabControl.State.NotPassed;
                giga.state = C4_ShopUI_MusicLevelPrefabControl.State.NotPassed;
                break;
            case EMapLevelName.HARD:
                casual.state = C4_ShopUI_MusicLevelPrefabControl.State.Passed;
                normal.state = C4_ShopUI_MusicLevelPrefabControl.State.Passed;
                hard.state = C4_ShopUI_MusicLevelPrefabControl.State.Current;
                mega.state = C4_ShopUI_MusicLevelPrefabControl.State.NotPassed;
                giga.state = C4_ShopUI_MusicLevelPrefabControl.State.NotPassed;
                break;
            case EMapLevelName.MEGA:
                casual.state = C4_ShopUI_MusicLevelPrefabControl.State.Passed;
                normal.state = C4_ShopUI_MusicLevelPrefabControl.State.Passed;
                hard.state = C4_ShopUI_MusicLevelPrefabControl.State.Passed;
                mega.state = C4_ShopUI_MusicLevelPrefabControl.State.Current;
                giga.state = C4_ShopUI_MusicLevelPrefabControl.State.NotPassed;
                break;
            case EMapLevelName.GIGA:
                casual.state = C4_ShopUI_MusicLevelPrefabControl.State.Passed;
                normal.state = C4_ShopUI_MusicLevelPrefabControl.State.Passed;
                hard.state = C4_ShopUI_MusicLevelPrefabControl.State.Passed;
                mega.state = C4_ShopUI_MusicLevelPrefabControl.State.Passed;
                giga.state = C4_ShopUI_MusicLevelPrefabControl.State.Current;
                break;

            // Any other value leaves all five states unchanged.
            default:
                break;
        }
    }
}
