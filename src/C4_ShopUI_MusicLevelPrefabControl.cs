/*
 * Renders one difficulty marker from its state and lockState every frame, in the editor as well.
 * It toggles the white background, the lock icon and the level text, and sets the alpha of the
 * arrow and the text.
 */
using UnityEngine;


[ExecuteInEditMode]
public class C4_ShopUI_MusicLevelPrefabControl : MonoBehaviour
{
    public enum State
    {
        NotExist,
        Passed,
        Current,
        NotPassed
    }

    public enum LockState
    {
        NotLocked,
        Locked
    }

    public State state;
    public LockState lockState;

    public SpriteRenderer BGWhite;
    public SpriteRenderer arrow;
    public SpriteRenderer lockIcon;
    public TextMesh levelText;

    /// <summary>
    /// Order matters: the state switch sets the base visuals, then the lock switch overrides them.
    /// NotExist and Passed also write lockState back to NotLocked, so those levels never show the
    /// lock.
    /// </summary>
    void Update()
    {
        switch(state)
        {
            case State.NotExist:
                BGWhite.enabled = false;
                arrow.color = new Color(1f, 1f, 1f, 1f);
                lockState = LockState.NotLocked;
                // NotExist hides the text but leaves its colour as last set.
                levelText.gameObject.SetActive(false);
                break;

            case State.Passed:
                BGWhite.enabled = false;
                arrow.color = new Color(1f, 1f, 1f, 1f);
                lockState = LockState.NotLocked;
                levelText.color = new Color(1f, 1f, 1f, 1f);
                levelText.gameObject.SetActive(true);
                break;

            case State.Current:
                BGWhite.enabled = true;
                arrow.color = new Color(1f, 1f, 1f, 1f);
                lockIcon.enabled = false;
                levelText.color = new Color(1f, 1f, 1f, 1f);
                levelText.gameObject.SetActive(true);
                break;

            case State.NotPassed:
                BGWhite.enabled = false;
                arrow.color = new Color(1f, 1f, 1f, 0.5f);
                levelText.color = new Color(1f, 1f, 1f, 0.5f);
                levelText.gameObject.SetActive(true);
                break;
        }

        switch(lockState)
        {
            // A locked Current level drops to half alpha, matching NotPassed, while keeping its
            // white background.
            case LockState.Locked:
                lockIcon.enabled = true;

                if(state == State.Current)
                {
                    arrow.color = new Color(1f, 1f, 1f, 0.5f);
                    levelText.color = new Color(1f, 1f, 1f, 0.5f);
                }
                break;

            case LockState.NotLocked:
                lockIcon.enabled = false;
                break;
        }
    }
}
