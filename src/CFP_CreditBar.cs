/*
 * Shows one sprite per credit held and, when a credit is being used, pulses the alpha of the last
 * shown sprite every frame.
 */
using UnityEngine;

public class CFP_CreditBar : MonoBehaviour
{

    public SpriteRenderer[] blanks;
    public SpriteRenderer[] credits;

    private int usingIndex = -1;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (usingIndex >= 0)
        {
            // Alpha swings between 0.1 and 1.1 as a sine of time times 10.
            float a = 0.5f * Mathf.Sin(Time.time * 10f) + 0.6f;
            credits[usingIndex].color = new Color(1.0f, 1.0f, 1.0f, a);
        }
    }

    public void SetCreditNumber(int num, bool usingCredit)
    {
        for (int i = 0; i < num && i < credits.Length; i++)
        {
            credits[i].gameObject.SetActive(true);
            credits[i].color = Color.white;
        }
        for (int i = num; i < credits.Length; i++)
        {
            credits[i].gameObject.SetActive(false);
        }
        if (usingCredit && (num - 1) >= 0)
        {
            // Clamped to the last sprite when num exceeds the array; a num of 0 stops the pulse.
            usingIndex = Mathf.Min(credits.Length - 1, (num - 1));
        }
        else
        {
            usingIndex = -1;
        }
    }
}
