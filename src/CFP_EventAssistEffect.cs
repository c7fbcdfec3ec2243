/*
 * show makes the sprite opaque white at unit scale. Update then fades it out while growing it
 * toward 1.2, and sets alpha to exactly 0 when it is close so the fade stops.
 */
using UnityEngine;

public class CFP_EventAssistEffect : MonoBehaviour
{
    public SpriteRenderer Sp;
    // Update is called once per frame
    void Update()
    {
        if (Sp.color.a != 0.0f)
        {
            Sp.color = Color.Lerp(Sp.color, new Color(1f, 1f, 1f, 0.0f), 5f * Time.deltaTime);
            Sp.transform.localScale = Vector3.Lerp(Sp.transform.localScale, new Vector3(1.2f, 1.2f, 1.1f), 10f * Time.deltaTime);
            if (Mathf.Approximately(Sp.color.a, 0.0f))
            {
                Sp.color = new Color(1f, 1f, 1f, 0.0f);
            }
        }
    }

    public void show()
    {
        Sp.color = Color.white;
        Sp.transform.localScale = Vector3.one;
    }
}
