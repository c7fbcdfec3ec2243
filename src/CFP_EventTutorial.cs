/*
 * Runs a step-by-step event tutorial on an Animation and the kanban musume character. A frame
 * after Start the enter clip plays. Next and back run the default clip forward or backward, and
 * Set freezes it, records the step, applies that step's caption and pose from sets and swaps which
 * buttons show. On step 7 endBtn fades the character out and plays the end clip, and endedAll
 * destroys the object.
 */
using UnityEngine;

public class CFP_EventTutorial : MonoBehaviour
{
    public C4_ZENMELINKanbanMusumeController kanbanMusume;

    public Animation anim;

    public CUI_Button next;
    public CUI_Button back;
    public GameObject noback;
    public CUI_Button endBtn;

    public UnityEngine.UI.Text cap;

    /// <summary>
    /// Filled in Start with set0 to set8; Set indexes it directly, so step numbers must lie in 0 to
    /// 8.
    /// </summary>
    public System.Action[] sets;

    /// <summary>
    /// Current step; -1 until Set first runs, and 7 is the last step, where endBtn replaces next.
    /// </summary>
    private int index = -1;

    void Start()
    {
        sets = new System.Action[9];
        sets[0] = set0;
        sets[1] = set1;
        sets[2] = set2;
        sets[3] = set3;
        sets[4] = set4;
        sets[5] = set5;
        sets[6] = set6;
        sets[7] = set7;
        sets[8] = set8;

        StartCoroutine(wait());

        // Resumes the default clip forward at normal speed, but only before step 7.
        next.onPressedEvent += delegate()
        {
            if (index < 7)
            {
                anim[anim.clip.name].speed = 1.0f;
                anim.Play();
            }
        };
        // Acts only on step 7, the step where Set shows this button.
        endBtn.onPressedEvent += delegate()
        {
            if (index == 7)
            {
                kanbanMusume.FadeOutNow();
                anim.Play("_anim_event_tutorial_end");
            }
        };
        // Speed -1 plays the default clip backward; Set hides back on step 0.
        back.onPressedEvent += delegate()
        {
            anim[anim.clip.name].speed = -1.0f;
            anim.Play();
        };
    }

    System.Collections.IEnumerator wait()
    {
        // Yielding 0 defers positioning and the enter clip to the next frame.
        yield return 0;
        transform.localPosition = Vector3.zero;

        kanbanMusume.FadeInNow(C4_ZENMELINKanbanMusumeController.InitPreset.eventPage);

        anim.Play("_anim_event_tutorial_enter");

    }

    /// <summary>
    /// Plays the clip named _anim_event_tutorial, while next and back adjust the speed of
    /// anim.clip.
    /// </summary>
    void end()
    {
        anim.Play("_anim_event_tutorial");
    }

    void Set(int i)
    {
        index = i;
        // Speed 0 holds the clip on the current frame until next or back sets a speed again.
        anim[anim.clip.name].speed = 0.0f;
        sets[index]();
        // Step 0 shows the noback placeholder instead of back.
        if (index == 0)
        {
            back.gameObject.SetActive(false);
            noback.gameObject.SetActive(true);
        }
        else
        {
            back.gameObject.SetActive(true);
            noback.gameObject.SetActive(false);
        }
        // Matches the index 7 check in the endBtn handler, so the only way forward from step 7 is
        // the end button.
        if (index == 7)
        {
            next.gameObject.SetActive(false);
            endBtn.gameObject.SetActive(true);
        }
        else
        {
            next.gameObject.SetActive(true);
            endBtn.gameObject.SetActive(false);
        }
    }

    void set0()
    {
        cap.text = CMultiLangMgr.getString("_tutorial_event_0");
        kanbanMusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.LookAtMonitor;
        kanbanMusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.FullOpen;
        kanbanMusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.BothHandUp;
    }

    void set1()
    {
        cap.text = CMultiLangMgr.getString("_tutorial_event_1");
        kanbanMusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.FullOpen;
        kanbanMusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.HalfOpen;
        kanbanMusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.BothHandUp;
    }
    void set2()
    {
        cap.text = CMultiLangMgr.getString("_tutorial_event_2");
        kanbanMusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.FullOpen;
        kanbanMusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.FullOpen;
        kanbanMusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.LeftHandUp;
    }
    void set3()
    {
        cap.text = CMultiLangMgr.getString("_tutorial_event_3");
        kanbanMusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.Close;
        kanbanMusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.HalfOpen;
        kanbanMusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.LeftHandUp;
    }
    void set4()
    {
        cap.text = CMultiLangMgr.getString("_tutorial_event_4");
        kanbanMusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.FullOpen;
        kanbanMusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.Close;
        kanbanMusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.LeftHandUp;
    }
    void set5()
    {
        cap.text = CMultiLangMgr.getString("_tutorial_event_5");
        kanbanMusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.FullOpen;
        kanbanMusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.FullOpen;
        kanbanMusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.HandsDown;
    }
    void set6()
    {
        cap.text = CMultiLangMgr.getString("_tutorial_event_6");
        kanbanMusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.LookAtMonitor;
        kanbanMusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.HalfOpen;
        kanbanMusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.BothHandUp;
    }
    void set7()
    {
        cap.text = CMultiLangMgr.getString("_tutorial_event_7"); 
        kanbanMusume.eyeControl = C4_ZENMELINKanbanMusumeController.EyeControl.FullOpen;
        kanbanMusume.mouthControl = C4_ZENMELINKanbanMusumeController.MouthControl.HalfOpen;
        kanbanMusume.bodyControl = C4_ZENMELINKanbanMusumeController.BodyControl.HandsDown;
    }
    /// <summary>
    /// Step 8 leaves caption and pose unchanged; Set still shows back and next for it.
    /// </summary>
    void set8()
    {
    }

    void endedAll()
    {
        // Removes the tutorial object together with its children.
        Destroy(gameObject);
    }
}
