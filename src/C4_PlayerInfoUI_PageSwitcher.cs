/*
 * Drives a three-tab header where pressing a tab's button sets ActivePage, and the setter raises
 * both change events only when the page really changes. Every frame, Update eases the moving
 * light's X, each overlay sprite's Y scale, and each label's Y position and alpha toward targets
 * picked from ActivePage. All easing uses Lerp with factor Time.deltaTime*updateSpeed, so each
 * value closes a fraction of its remaining gap per frame rather than finishing in a fixed time.
 * Labels come in pairs: the On sprite rises and fades in for the active page while the Off sprite
 * fades out.
 */
using UnityEngine;

public class C4_PlayerInfoUI_PageSwitcher : MonoBehaviour
{
   
    public GameObject               statusOverlay;
    public GameObject               characterOverlay;
    public GameObject               codeOverlay;

    public GameObject               movingLight;

    public GameObject               statusWordOn;
    public GameObject               statusWordOff;
    public GameObject               characterWordOn;
    public GameObject               characterWordOff;
    public GameObject               codeWordOn;
    public GameObject               codeWordOff;

    public enum Page { Status,Character,Code}
    /// <summary>
    /// Starts as Status, the enum's zero value, so Status is active before any press and no event
    /// is raised for it.
    /// </summary>
    private Page                    _activePage;

    public event System.Action      onPageChange;
    public event System.Action<Page> onPageChangeWithNewPageInfo;

    public Page ActivePage
    {
        set
        {
            // Setting the page that is already active does nothing, so pressing the current tab
            // raises no events.
            if(value != _activePage)
            {
                _activePage = value;
                // onPageChange is raised before onPageChangeWithNewPageInfo, and each is
                // null-checked because invoking an event with no subscribers throws.
                if (onPageChange != null)
                    onPageChange();

                if (onPageChangeWithNewPageInfo != null)
                    onPageChangeWithNewPageInfo(_activePage);
                 
            }
        }
        get
        {
            return _activePage;
        }
    }

   
    public float                    selectedWorldY = 870;
    public float                    notSelectedWorldY = 830;

    /// <summary>
    /// Lerp factor per frame: at 60 fps, 10 * 1/60 ≈ 0.167, so each frame covers about a sixth of
    /// the remaining distance, and Lerp clamps the factor to 1 on very long frames.
    /// </summary>
    public float                    updateSpeed = 10 ;

    private void Start()
    {
        // Each overlay must hold a C4_UI_buttonEvent on itself or a child; these lambdas are
        // subscribed once here and never removed.
        statusOverlay.GetComponentInChildren<C4_UI_buttonEvent>().onPressedEvent += 
            () =>
            {
                ActivePage = Page.Status;
            };
       
        characterOverlay.GetComponentInChildren<C4_UI_buttonEvent>().onPressedEvent +=
            () =>
            {
                ActivePage = Page.Character;
            };

        codeOverlay.GetComponentInChildren<C4_UI_buttonEvent>().onPressedEvent +=
            () =>
            {
                ActivePage = Page.Code;
            };
    }

    private void Update()
    {
        updateMovingLightPositionX();
        update4PageOverLayScaleY();
        updateWordsPositionYAndAlpha();

    }

    private void updateWordsPositionYAndAlpha()
    {
        // Only the On labels move; Off labels keep their position and only fade.
        updateTransformPositionYAccordingToPage(statusWordOn, Page.Status);
        updateTransformPositionYAccordingToPage(characterWordOn, Page.Character);
        updateTransformPositionYAccordingToPage(codeWordOn, Page.Code);

        updateSpriteRendererAlphaAccordingToPage(statusWordOn.GetComponent<SpriteRenderer>(), Page.Status);
        updateSpriteRendererAlphaAccordingToPage(characterWordOn.GetComponent<SpriteRenderer>(), Page.Character);
        updateSpriteRendererAlphaAccordingToPage(codeWordOn.GetComponent<SpriteRenderer>(), Page.Code);

        updateSpriteRendererAlphaAccordingToPage(statusWordOff.GetComponent<SpriteRenderer>(), Page.Status,false);
        updateSpriteRendererAlphaAccordingToPage(characterWordOff.GetComponent<SpriteRenderer>(), Page.Character,false);
        updateSpriteRendererAlphaAccordingToPage(codeWordOff.GetComponent<SpriteRenderer>(), Page.Code,false);
    }

    private void updateSpriteRendererAlphaAccordingToPage(SpriteRenderer spriteRenderer,Page page,bool showIfPageMatch = true)
    {
        // Example: alpha 0.4 on the matching page with factor 0.167 moves toward 1 as 0.4 + 0.6 *
        // 0.167 ≈ 0.5.
        float alpha = Mathf.Lerp(spriteRenderer.color.a, ActivePage == page ? 1 : 0, Time.deltaTime*updateSpeed);

        // For Off labels the targets swap, so this value overwrites the one above: 0 on the
        // matching page and 1 on the others.
        if (!showIfPageMatch)
            alpha = Mathf.Lerp(spriteRenderer.color.a, ActivePage == page ? 0 : 1, Time.deltaTime * updateSpeed);
        

        Color c = spriteRenderer.color;
        c.a = alpha;
        spriteRenderer.color = c;
      
        // Runs after the color is written so enabled follows the new alpha.
        disableSpriteRendererIfAlphaIsZero(spriteRenderer);
    }

    private static void disableSpriteRendererIfAlphaIsZero(SpriteRenderer spriteRenderer)
    {
        // The test is exact, so a nearly transparent sprite stays enabled until its alpha equals
        // 0.0, and any rise above 0 enables it again.
        if(spriteRenderer.color.a == 0.0f)
        {
            spriteRenderer.enabled = false;
        }
        else
        {
            spriteRenderer.enabled = true;
        }
    }

    private void updateTransformPositionYAccordingToPage(GameObject target,Page page)
    {
        Vector3 pos = target.transform.localPosition;
        pos.y = calculatePageSwitchWords_WorldPositionY(page, pos.y);
        target.transform.localPosition = pos;
    }

    private float calculatePageSwitchWords_WorldPositionY(Page targetPage,float currentPositionY)
    {
        // Example: a label at 830 on the newly active page with factor 0.167 moves to 830 + 40 *
        // 0.167 ≈ 836.7 this frame.
        return Mathf.Lerp(currentPositionY, ActivePage == targetPage ? selectedWorldY : notSelectedWorldY, Time.deltaTime * updateSpeed);
    }

    private void update4PageOverLayScaleY()
    {
        // Scales the first SpriteRenderer found under each overlay, easing Y to 1 on the active
        // page and toward 0, collapsing it, on the others; X and Z are kept.
        Vector3 currentScale = statusOverlay.GetComponentInChildren<SpriteRenderer>().gameObject.transform.localScale;
        currentScale.y = Mathf.Lerp(currentScale.y, ActivePage == Page.Status ? 1 : 0, Time.deltaTime * updateSpeed);
        statusOverlay.GetComponentInChildren<SpriteRenderer>().gameObject.transform.localScale = currentScale;

        currentScale = characterOverlay.GetComponentInChildren<SpriteRenderer>().gameObject.transform.localScale;
        currentScale.y = Mathf.Lerp(currentScale.y, ActivePage == Page.Character ? 1 : 0, Time.deltaTime * updateSpeed);
        characterOverlay.GetComponentInChildren<SpriteRenderer>().gameObject.transform.localScale = currentScale;

        currentScale = codeOverlay.GetComponentInChildren<SpriteRenderer>().gameObject.transform.localScale;
        currentScale.y = Mathf.Lerp(currentScale.y, ActivePage == Page.Code ? 1 : 0, Time.deltaTime * updateSpeed);
        codeOverlay.GetComponentInChildren<SpriteRenderer>().gameObject.transform.localScale = currentScale;
    }

    private void updateMovingLightPositionX()
    {
        // Stays 0 only if ActivePage matches none of the cases.
        float nextMovingLightPositionX = 0;

        switch (ActivePage)
        {
            case Page.Status:
                nextMovingLightPositionX = 320;
                break;

            case Page.Character:
                nextMovingLightPositionX = 960;
                break;

            case Page.Code:
                nextMovingLightPositionX = 1600;
                break;
            default:
                break;
        }

        // Keeps the light's Y and Z and eases only its X, using localPosition despite the
        // variable's name.
        Vector3 nextWorldPos = new Vector3(nextMovingLightPositionX, movingLight.transform.localPosition.y, movingLight.transform.localPosition.z);
        movingLight.transform.localPosition = Vector3.Lerp(movingLight.transform.localPosition, nextWorldPos, Time.deltaTime * updateSpeed);
    }
}
