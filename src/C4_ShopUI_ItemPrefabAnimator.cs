/*
 * Animates one item row between its collapsed preview and its expanded detail view. Expand stores
 * the speed, swaps the detail button for the back button and runs expand, which slides the bottom
 * line and buttons down and fades the preview text out. expandPhase2 then fades the detail sprite
 * and text in and re-enables input on the item page manager. Pressing the back button disables
 * that input and runs collapse, which fades the detail out and the preview in, starts
 * collapsePhase2 to slide everything back, and raises onCollapse with the row's item. Each step
 * eases toward a fixed target with Mathf.Lerp every frame and ends by snapping to that target.
 */
using UnityEngine;
using System.Collections;

public class C4_ShopUI_ItemPrefabAnimator : MonoBehaviour
{
    public GameObject bottomWhiteLine;
    public GameObject buyButton;
    public GameObject detailButton;

    public GameObject detailBackButton;

    public SpriteRenderer detailDescriptionSprite;
    public TextMesh detailDescriptionText;

    public TextMesh previewDescriptionText;

    /// <summary>
    /// Lerp rate per second, set only by Expand; collapse reuses the value from the last expansion.
    /// It must be positive for any loop to end.
    /// </summary>
    private float speed;



    /// <summary>
    /// Raised at the end of the first collapse phase, carrying the item data from the buttons
    /// reference on this same object.
    /// </summary>
    public event C4_ShopUI_ItemPrefabButtonsReference.OnItemButtonPressEvent onCollapse;

    /// <summary>
    /// Subscribes to the back button, then hides it only after the first frame has finished
    /// rendering.
    /// </summary>
    IEnumerator Start()
    {
        detailBackButton.GetComponentInChildren<CUI_Button>().onPressedEvent += new CUI_Button.OnPressed(actionToDetailBackButtonPress);

        yield return new WaitForEndOfFrame();

        detailBackButton.SetActive(false);
    }

    private void actionToDetailBackButtonPress()
    {
        // Input stays blocked while the collapse runs.
        C4_ShopUI_ItemPageManager.Instance.setCanUserPress(false);
        StartCoroutine(collapse());
    }

    IEnumerator collapse()
    {
        // The preview is reactivated at zero alpha so it can fade in while the detail fades out in
        // the same loop.
        previewDescriptionText.gameObject.SetActive(true);
        Color newTextColor = previewDescriptionText.color;
        newTextColor.a = 0f;
        previewDescriptionText.color = newTextColor;

        float process = 0.0f;

        // process only measures how far the easing has gone: each frame it covers the fraction
        // Time.deltaTime*speed of what remains. Example: speed 6 at 60 fps gives 0.1 per frame, so
        // 0.9^n must fall to 0.01, which takes about 44 frames. If deltaTime*speed reaches 1, Lerp
        // clamps and one frame finishes the loop.
        while (process < 0.99f)
        {
            fadeOutDescriptionSprite();
            fadeInPreviewText();
            process = Mathf.Lerp(process, 1f, Time.deltaTime * speed);
            yield return null;
        }

        // The detail visuals are hidden outright once their alpha has eased near zero.
        detailDescriptionSprite.enabled = false;
        detailDescriptionText.gameObject.SetActive(false);

        Color previewTextFinalColor = previewDescriptionText.color;
        previewTextFinalColor.a = 0.882f;
        previewDescriptionText.color = previewTextFinalColor;

        // The slide-back phase starts before onCollapse fires, so listeners are notified while the
        // buttons are still moving.
        StartCoroutine(collapsePhase2());

        onCollapse(GetComponent<C4_ShopUI_ItemPrefabButtonsReference>().dataHolder.itemDataScriptableObject);
    }

    private void fadeInPreviewText()
    {
        Color finalColor = previewDescriptionText.color;
        // At half speed, the preview eases toward 0.862 alpha more slowly than the detail fades
        // out, and it is snapped to 0.882 afterwards.
        finalColor.a = Mathf.Lerp(finalColor.a, 0.862f, Time.deltaTime * speed / 2);
        previewDescriptionText.color = finalColor;
    }

    private IEnumerator collapsePhase2()
    {
        float process = 0.0f;

        // The detail button returns enabled while the back button and its first child are hidden,
        // the reverse of Expand.
        detailButton.SetActive(true);
        detailButton.GetComponentInChildren<CUI_Button>().setEnable(true);
        detailBackButton.SetActive(false);

        detailBackButton.transform.GetChild(0).gameObject.SetActive(false);

        while (process < 0.99f)
        {
            moveBottonWhiteLineToOriginal();
            moveBuyButtonToOriginal();

            // The hidden back button keeps moving, and the detail button copies its position so
            // both end up aligned.
            moveDetailAndBackButtonToOriginal();

            process = Mathf.Lerp(process, 1f, Time.deltaTime * speed);
            yield return null;
        }

        finalize_collapsePhaseTwo();
    }

    /// <summary>
    /// Snaps to the collapsed layout: the line at -138 and the buy and back buttons at -72. The
    /// detail button takes the back button's whole local position, including x and z.
    /// </summary>
    private void finalize_collapsePhaseTwo()
    {
        Vector3 finalPos;

        finalPos = bottomWhiteLine.transform.localPosition;
        finalPos.y = -138f; 
        bottomWhiteLine.transform.localPosition = finalPos;

        finalPos = buyButton.transform.localPosition;
        finalPos.y = -72f;
        buyButton.transform.localPosition = finalPos;

        finalPos = detailBackButton.transform.localPosition;
        finalPos.y = -72f;
        detailBackButton.transform.localPosition = finalPos;

        detailButton.transform.localPosition = finalPos;
    }

    private void moveDetailAndBackButtonToOriginal()
    {
        Vector3 detailButtonPos = detailBackButton.transform.localPosition;
        detailButtonPos.y = Mathf.Lerp(detailButtonPos.y, -72f, Time.deltaTime * speed);
        detailBackButton.transform.localPosition = detailButtonPos;
        detailButton.transform.localPosition = detailButtonPos;
    }

    private void moveBottonWhiteLineToOriginal()
    {
        Vector3 bottomLinePos = bottomWhiteLine.transform.localPosition;
        bottomLinePos.y = Mathf.Lerp(bottomLinePos.y, -138f, Time.deltaTime * speed);
        bottomWhiteLine.transform.localPosition = bottomLinePos;
    }

    private void moveBuyButtonToOriginal()
    {
        Vector3 buyButtonPos = buyButton.transform.localPosition;
        buyButtonPos.y = Mathf.Lerp(buyButtonPos.y, -72f, Time.deltaTime * speed);
        buyButton.transform.localPosition = buyButtonPos;
    }

    /// <summary>
    /// Entry point, called by the item page manager when the row reaches the top. The speed passed
    /// in drives every later phase, including the collapse.
    /// </summary>
    public void Expand(float speed)
    {
        this.speed = speed;

        detailButton.SetActive(false);
        detailBackButton.SetActive(true);
        
        // The back button's first child is switched on here because collapsePhase2 switches it off
        // separately.
        detailBackButton.transform.GetChild(0).gameObject.SetActive(true);

        StartCoroutine(expand());
    }

    IEnumerator expand()
    {
        float process = 0.0f;

        // Only the back button moves down, and the inactive detail button keeps its old position
        // until the collapse copies the back button's y. Example with t = 0.1: the line's first
        // step is -138 + 0.1 × (-580 + 138) = -182.2.
        while(process < 0.99f)
        {
            moveBottomWhiteLineToBottom();
            moveBuyButtonDown();

            moveDetailBackButtonDown();
            fadeOutPreviewText();
            process = Mathf.Lerp(process, 1f, Time.deltaTime * speed);
            yield return null;
        }

        finalize_expand();

        StartCoroutine(expandPhase2());
    }

    private void fadeOutPreviewText()
    {
        Color finalColor = previewDescriptionText.color;
        // At quarter speed, the preview is still partly visible when the loop ends. Starting at
        // 0.882 with t = 0.1 for 44 frames, alpha is about 0.882 × 0.975^44 ≈ 0.29, and
        // finalize_expand then deactivates it.
        finalColor.a = Mathf.Lerp(finalColor.a, 0f, Time.deltaTime * speed / 4);
        previewDescriptionText.color = finalColor;
    }

    IEnumerator expandPhase2()
    {
        float process = 0.0f;

        // The sprite and the text both start from the sprite's colour at zero alpha, so the text
        // takes the sprite's RGB as well as its alpha.
        Color newDescriptionSpriteColor = detailDescriptionSprite.color;
        newDescriptionSpriteColor.a = 0f;
        detailDescriptionSprite.color = newDescriptionSpriteColor;
        detailDescriptionSprite.enabled = true;
        detailDescriptionText.color = newDescriptionSpriteColor;
        detailDescriptionText.gameObject.SetActive(true);

        // Runs at half speed and stops at 0.92. With t = 0.05, reaching 0.95^n ≤ 0.08 takes about
        // 50 frames, after which alpha snaps to 1.
        while (process < 0.92f)
        {
            fadeInDescriptionSprite();
            process = Mathf.Lerp(process, 1f, Time.deltaTime * speed / 2);
            yield return null;
        }
        

        Color finalColor = detailDescriptionSprite.color;
        finalColor.a = 1f;
        detailDescriptionSprite.color = finalColor;
        detailDescriptionText.color = finalColor;

        // Input is restored only after the detail is fully shown.
        C4_ShopUI_ItemPageManager.Instance.setCanUserPress(true);
    }

    private void fadeInDescriptionSprite()
    {
        Color spriteCurrentColor = detailDescriptionSprite.color;
        spriteCurrentColor.a = Mathf.Lerp(spriteCurrentColor.a, 1f, Time.deltaTime * speed / 2);
        detailDescriptionSprite.color = spriteCurrentColor;
        // The text's whole colour follows the sprite, not just its alpha.
        detailDescriptionText.color = spriteCurrentColor;
    }

    private void fadeOutDescriptionSprite()
    {
        Color spriteCurrentColor = detailDescriptionSprite.color;
        // Runs at full speed, so the detail fades out faster than the preview fades in.
        spriteCurrentColor.a = Mathf.Lerp(spriteCurrentColor.a, 0f, Time.deltaTime * speed);
        detailDescriptionSprite.color = spriteCurrentColor;
        detailDescriptionText.color = spriteCurrentColor;
    }

    private void moveBottomWhiteLineToBottom()
    {
        Vector3 resultLinePos = bottomWhiteLine.transform.localPosition;
        resultLinePos.y = Mathf.Lerp(resultLinePos.y, -580f, Time.deltaTime * speed);
        bottomWhiteLine.transform.localPosition = resultLinePos;
    }

    private void moveDetailBackButtonDown()
    {
        Vector3 detailButtonPos = detailBackButton.transform.localPosition;
        detailButtonPos.y = Mathf.Lerp(detailButtonPos.y, -500f, Time.deltaTime * speed);
        detailBackButton.transform.localPosition = detailButtonPos;
    }

    private void moveBuyButtonDown()
    {
        Vector3 buyButtonPos = buyButton.transform.localPosition;
        buyButtonPos.y = Mathf.Lerp(buyButtonPos.y, -500f, Time.deltaTime * speed);
        buyButton.transform.localPosition = buyButtonPos;
    }

    private void finalize_expand()
    {
        Vector3 linePos = bottomWhiteLine.transform.localPosition;
        linePos.y = -580f;
        bottomWhiteLine.transform.localPosition = linePos;

        Vector3 buyButtonPos = buyButton.transform.localPosition;
        buyButtonPos.y = -500f;
        buyButton.transform.localPosition = buyButtonPos;

        Vector3 backButtonPos = detailBackButton.transform.localPosition;
        backButtonPos.y = -500f;
        detailBackButton.transform.localPosition = backButtonPos;

        previewDescriptionText.gameObject.SetActive(false);
    }
}
