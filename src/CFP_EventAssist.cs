/*
 * Shows an assist count and a short-lived penalty number. setAssistNumber writes the count, lays
 * both numbers out by digit count, tints the count red when negative and flashes the light when
 * the count drops. setMinusNumber shows a red minus value that, after 0.2 seconds, fades and
 * slides toward y -40. Update fades the light to transparent and drives that fade from timer.
 */
using UnityEngine;

public class CFP_EventAssist : MonoBehaviour
{
    public CNumberView number;
    public CNumberView numberMinus;

    /// <summary>
    /// Counts down from 0.2; the minus fade runs once it passes 0, and counting stops below -2.
    /// </summary>
    private float timer;

    /// <summary>
    /// Starts at -1, so a first count of 0 or more never flashes the light.
    /// </summary>
    private int lastNumber = -1;

    public SpriteRenderer light;

    private Color colorto = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    private Color mcolorto = new Color(1.0f, 0.0f, 0.0f, 0f);

    void OnEnable()
    {
    }

    void Update()
    {
        if (light.color != colorto)
        {
            light.color = Color.Lerp(light.color, colorto, 15.0f * Time.deltaTime);
            if (Mathf.Approximately(light.color.a, colorto.a))
            {
                light.color = colorto;
            }
        }

        if (timer > -2.0f)
        {
            if (timer < 0.0f)
            {
                if (numberMinus.color != mcolorto)
                {
                    numberMinus.color = Color.Lerp(numberMinus.color, mcolorto, 5.0f * Time.deltaTime);

                    Vector3 l = numberMinus.transform.localPosition;
                    l.y = -40.0f;
                    numberMinus.transform.localPosition = Vector3.Lerp(numberMinus.transform.localPosition, l, 5.0f * Time.deltaTime);
                    if (Mathf.Approximately(numberMinus.color.a, mcolorto.a))
                    {
                        numberMinus.color = mcolorto;
                    }
                }
            }
            timer -= Time.deltaTime;
        }
    }
    public void setMinusNumber(int m)
    {
        numberMinus.number = "-" + m;
        numberMinus.color = Color.red;
        Vector3 l = numberMinus.transform.localPosition;
        l.y = -82.5f;
        numberMinus.transform.localPosition = l;
        timer = 0.2f;
    }

    public void setAssistNumber(int a)
    {
        if (a < lastNumber)
        {
            if (a >= 0)
            {
                light.color = Color.white;
            }
            else
            {
                light.color = Color.red;
            }
        }
        lastNumber = a;

        string t = a.ToString();
        number.number = t;
        // Each extra digit shifts right by 15, so three digits put the count at x 30 and the minus
        // value at x 90.
        number.transform.localPosition = new Vector3((t.Length - 1) * 15, -82.5f, -1);
        numberMinus.transform.localPosition = new Vector3((t.Length - 1) * 15 + 60, -82.5f, -1);
        if (a < 0)
        {
            Color c = number.digits[0].color;
            c.r = 1.0f; c.g = c.b = 0;
            number.color = c;
        }
        else
        {
            Color c = number.digits[0].color;
            c.r = c.g = c.b = 1.0f;
            number.color = c;
        }
    }
}
