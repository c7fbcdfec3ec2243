/*
 * Sets up the game-over panel for the current map. It shows the song name sprite and wires the
 * retry, menu and next buttons. Retry or a no-retry placeholder is shown depending on the mode,
 * and so is menu or next. Retry reloads the same map. Menu and next either end the event game or
 * return to free play.
 */
using UnityEngine;

public class CMP_GameOverScreen : MonoBehaviour
{
    public AudioClip dieSound;
    public SpriteRenderer nameSprite;
    public CUI_Button retry;
    public GameObject noretry;
    public CUI_Button menu;
    public CUI_Button next;
    // Use this for initialization
    public void setup()
    {
        CSongList.SongData sd = CSongList.songList.getByMapID(CSingleton<CMapPlayer>.Instance.m_mapAsset.m_mapID);
        // The sprite is shifted right by half its rect width, which puts its left edge at the
        // parent origin if its pivot is centred.
        if (sd != null&&sd.Asset!=null && sd.Asset.m_songNameSprite != null)
        {
            nameSprite.sprite = sd.Asset.m_songNameSprite;
            nameSprite.transform.localPosition = new Vector3(nameSprite.sprite.rect.width / 2, 0, 0);
        }

        // Handlers are added with +=, so each call to setup adds another copy of every handler.
        retry.onPressedEvent += () =>
        {
            // The buttons are disabled before the load starts, so a second press cannot start
            // another load.
            retry.setEnable(false);
            menu.setEnable(false);
            CGlobalMgr.MapPlayer.load(CSingleton<CMapPlayer>.Instance.m_mapAsset.m_mapID, CSingleton<CMapPlayer>.InstanceGameObject, null, CSingleton<CMapPlayer>.Instance.m_cover);
        };
        menu.onPressedEvent += () =>
        {
            retry.setEnable(false);
            menu.setEnable(false);
            if (CSingleton<CMapPlayer>.Instance.m_mode.isEvent)
            {
                CSingleton<CMapPlayer>.Instance.GameOverEventEndGame();
            }
            else
            {
                CGlobalMgr.FreePlay.load(CSingleton<CMapPlayer>.InstanceGameObject, CGlobalMgr.FreePlay.get().pageType, null, true,CSingleton<CMapPlayer>.Instance.m_cover);
            }
        };
        next.onPressedEvent += () =>
        {
            retry.setEnable(false);
            menu.setEnable(false);
            next.setEnable(false);
            if (CSingleton<CMapPlayer>.Instance.m_mode.isEvent)
            {
                CSingleton<CMapPlayer>.Instance.GameOverEventEndGame();
            }
            else
            {
                CGlobalMgr.FreePlay.load(CSingleton<CMapPlayer>.InstanceGameObject, CGlobalMgr.FreePlay.get().pageType, null, true, CSingleton<CMapPlayer>.Instance.m_cover);
            }
        };

        if (CSingleton<CMapPlayer>.Instance.m_mode.canRetry)
        {
            retry.gameObject.SetActive(true);
            noretry.SetActive(false);
        }
        else
        {
            retry.gameObject.SetActive(false);
            noretry.SetActive(true);
        }

        if (CSingleton<CMapPlayer>.Instance.m_mode.isEvent)
        {
            menu.gameObject.SetActive(false);
            next.gameObject.SetActive(true);
        }
        else
        {
            menu.gameObject.SetActive(true);
            next.gameObject.SetActive(false);
        }
    }
    void Start()
    {
    }
    void Update()
    {

    }

    /// <summary>
    /// Plays dieSound at volume 1.
    /// </summary>
    void FXSound()
    {
        CSFX_Mgr.Play(dieSound, 1f);
    }

}
