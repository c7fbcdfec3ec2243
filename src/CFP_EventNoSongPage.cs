/*
 * Drives a page with the kanban musume character. A frame after Start it resets the position,
 * plays the Animation component and fades the character in with the event page preset. Each mouse
 * down applies the next of five eye, body and mouth presets, wrapping around, and Update pins the
 * text color to textColor.
 */
using UnityEngine;
using System.Collections;

public class CFP_EventNoSongPage : MonoBehaviour {

    public TextMesh text;
    public Color textColor;

    public C4_ZENMELINKanbanMusumeController kanbanmusume;

    public CVoiceBitSystem voice;

    /// <summary>
    /// Index of the last applied preset; it starts at 0, so the first click applies set1.
    /// </summary>
    int faceindex;
    /// <summary>
    /// Holds set0 to set4 in click order, filled in Start.
    /// </summary>
    System.Action[] facialset;
	// Use this for initialization
	void Start () {
        StartCoroutine(wait());
        facialset = new System.Action[5];
        facialset[0] = set0;
        facialset[1] = set1;
        facialset[2] = set2;
        facialset[3] = set3;
        facialset[4] = set4;
        faceindex = 0;
	}

    IEnumerator wait()
    {
        // Yielding 0 defers the rest to the next frame, after Start has filled facialset.
        yield return 0;
        transform.localPosition = Vector3.zero;
        GetComponent<Animation>().Play();
        kanbanmusume.FadeInNow(C4_ZENMELINKanbanMusumeController.InitPreset.eventPage);
    }
	
	// Update is called once per frame
	void Update () {
        text.color = textColor;
	}

    void OnMouseDown()
    {
        faceindex++;
        // Modulo keeps the index within 0 to 4, so the click after set4 applies set0.
        faceindex = faceindex % facialset.Length;
        if (faceindex < facialset.Length)
        {
            facialset[faceindex]();
        }

    }

    void set0()
    {
        kanbanmusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.LookAtMonitor;
        kanbanmusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.BothHandUp;
        kanbanmusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.FullOpen;
    }

    void set1()
    {
        kanbanmusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.FullOpen;
        kanbanmusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.BothHandUp;
        kanbanmusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.FullOpen;
    }
    void set2()
    {
        kanbanmusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.HalfOpen;
        kanbanmusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.BothHandUp;
        kanbanmusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.HalfOpen;
    }
    void set3()
    {
        kanbanmusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.Close;
        kanbanmusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.HandsDown;
        kanbanmusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.Close;
    }
    /// <summary>
    /// Repeats set3's closed eyes, lowered hands and closed mouth.
    /// </summary>
    void set4()
    {
        kanbanmusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.Close;
        kanbanmusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.HandsDown;
        kanbanmusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.Close;
    }
}
