/*
 * Slides one package row's song icons and buy button down by expandOffsetY on expand and back on
 * collapse. Start finds the buttons through the holder manager, records the buy button's rest
 * height and hooks the back button. Expand swaps the detail button for the back button and runs
 * move. Pressing back runs move in reverse, which at its end restores the detail button and raises
 * onCollapse with the package data.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Animates one package row between collapsed and expanded states: expanded, the song icons and
/// the buy button sit expandOffsetY lower and the back button replaces the detail button.
/// </summary>
public class C4_ShopUI_PackagePrefabAnimator : MonoBehaviour
{
    [HideInInspector]
    public GameObject[] songIcons;
    public float expandOffsetY = -150f;

    private float speed;
    /// <summary>
    /// The buy button's collapsed height, read once in Start; offsets are added to it, so the
    /// button comes back here at t = 0.
    /// </summary>
    private float buyButtonY;
    private C4_ShopUI_PackagePrefabButtonsReference buttonsRef;

    public event C4_ShopUI_PackagePrefabButtonsReference.OnPackageButtonPressEvent onCollapse;

    IEnumerator Start()
    {
        buttonsRef = GetComponent<C4_ShopUI_PackageHolderManager>().packagePrefabButtonReference;
        buyButtonY = buttonsRef.buyButtonHolder.localPosition.y;
        buttonsRef.detailButtonBackHolder.GetComponentInChildren<CUI_Button>().onPressedEvent += new CUI_Button.OnPressed(actionToDetailBackButtonPress);

        yield return new WaitForEndOfFrame();

        buttonsRef.detailButtonBackHolder.gameObject.SetActive(false);
    }

    private void actionToDetailBackButtonPress()
    {
        // Input stays off until the page manager has moved the lower rows back.
        C4_ShopUI_PackagePageManager.Instance.setCanUserPress(false);
        StartCoroutine(move(false));
    }

    /// <summary>
    /// Stores speed for the collapse too.
    /// </summary>
    public void Expand(float speed)
    {
        this.speed = speed;

        buttonsRef.detailButtonHolder.gameObject.SetActive(false);
        buttonsRef.detailButtonBackHolder.gameObject.SetActive(true);

        StartCoroutine(move(true));
    }

    IEnumerator move(bool expanding)
    {
        float process = 0.0f;
        while (process < 0.99f)
        {
            // Each frame closes a share of the remaining gap equal to deltaTime times speed. At
            // 0.1 per frame, process runs 0.1, 0.19, 0.271, easing out until it passes 0.99.
            process = Mathf.Lerp(process, 1f, Time.deltaTime * speed);
            setOffset(expanding ? process : 1f - process);
            yield return null;
        }
        // Snaps to the exact end so the last 1% is not left over.
        setOffset(expanding ? 1f : 0f);

        if (expanding)
        {
            C4_ShopUI_PackagePageManager.Instance.setCanUserPress(true);
        }
        else
        {
            buttonsRef.detailButtonHolder.gameObject.SetActive(true);
            buttonsRef.detailButtonBackHolder.gameObject.SetActive(false);
            onCollapse(buttonsRef.dataHolder.packageDataScriptableObject);
        }
    }

    private void setOffset(float t)
    {
        foreach (GameObject songIcon in songIcons)
        {
            Vector3 iconPos = songIcon.transform.localPosition;
            // Icons get an absolute height rather than an offset from their start: with -150 and t
            // = 0.5 each icon sits at y -75.
            iconPos.y = expandOffsetY * t;
            songIcon.transform.localPosition = iconPos;
        }

        Vector3 buyButtonPos = buttonsRef.buyButtonHolder.localPosition;
        buyButtonPos.y = buyButtonY + expandOffsetY * t;
        buttonsRef.buyButtonHolder.localPosition = buyButtonPos;
    }
}
