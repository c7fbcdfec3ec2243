/*
 * Counts down from totalTimeInSeconds on a TextMesh in whole-second steps. The coroutine loops
 * forever and adds a second only while shouldUpdateTime is set, so clearing the flag freezes the
 * display. shouldUpdateTextRenderer can stop text writes while time still advances.
 */
using UnityEngine;
using System.Collections;

public class ZENMELIN_BGAWorldDominationClockTextMesh : MonoBehaviour {
    public TextMesh textMesh;

    public bool shouldUpdateTime = true;
    public bool shouldUpdateTextRenderer = true;

    public float totalTimeInSeconds = 150;

    private void Start()
    {
        StartCoroutine(startClockUpdate());
    }

    IEnumerator startClockUpdate()
    {
        yield return new WaitForEndOfFrame();

        float currentTime = 0;

        while (true)
        {
            if (shouldUpdateTime)
            {
                // The count increments before the first write, so with 150 seconds the first text
                // shown is 02:29:00.
                currentTime++;

                if (shouldUpdateTextRenderer)
                {
                    textMesh.text = generateTimeString(totalTimeInSeconds - currentTime);
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }

    string generateTimeString(float time)
    {
        int minutes = Mathf.FloorToInt(time / 60);
        float seconds = Mathf.FloorToInt(time - minutes * 60);
        // For example, 89.5 seconds gives 01:29:50. Any negative time shows 00:00:00.
        float cs = time % 1;

        if (time < 0)
        {
            minutes = 0;
            seconds = 0;
            cs = 0;
        }
        string formatedTime = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, Mathf.FloorToInt(cs * 100));

        return formatedTime;
    }
}
