/*
 * Plays a timed intro for the free-play page, fading and sliding the header, menu buttons, level
 * tiles, song info, score panel and grade badge into place. Start sets a 0.4 length and places the
 * timeline at its start. Show and Hide store a positive or negative speed, and Update passes each
 * frame to CAnim's AnimUpdate, which calls the Animate override. Animate is a list of independent
 * windows, each comparing the shared animation position with fixed thresholds, so a single clock
 * drives every element. Both Start and the delayed Show skip the intro on an event page that has
 * no events.
 */
using UnityEngine;
using System.Collections;

public class CFP_UIAnimation : CAnim {

	/// <summary>
	/// Panel that slides up from y -200 into place at the very start of the timeline.
	/// </summary>
	public Transform Lower;
	
	public CSpriteColorAssignation BaseF;    
	public CSpriteColorAssignation BaseL;    
	public CSpriteColorAssignation BaseR;
    public CSpriteColorAssignation LineColor;
	
	public CSpriteColorAssignation ScoreSubPage;

	public Transform Line;
	public Transform LineL;

	public CSpriteColorAssignation Mod;
	
	public SpriteRenderer songName;
	public SpriteRenderer authorName;
	
	public CNumberView levelNumber;
	public CFP_Grade grade;
	
	public CNumberView Score;
	public CNumberView P;
	public CNumberView G;
	public CNumberView M;
	
	public CSpriteColorAssignation PageName;
	public SpriteRenderer Title;

    public CSpriteColorAssignation MenuBase;
    public SpriteRenderer MenuBtn;
    public SpriteRenderer StoreBase;
    public SpriteRenderer StoreBtn;
    public SpriteRenderer SortBase;
    public CSpriteColorAssignation SortBtn;

	public CFP_StartBtn_Anim startBtn;

	public CFP_LevelName levelname;
	public CFP_LevelBtn  levelBtn;

	/// <summary>
	/// Show stores the speed as given; startBtn decides whether Animate also drives the start
	/// button.
	/// </summary>
	public void Show(float speed,bool  startBtn) { startBtnAnim =  startBtn ; animateSpeed = speed; }
	/// <summary>
	/// Hide stores the same speed negated, which is the only difference from Show; the start-button
	/// flag is set the same way.
	/// </summary>
	public void Hide(float speed,bool  startBtn) {   startBtnAnim =  startBtn ;  animateSpeed = -1.0f * speed; }

	void Start () { 
		// Every window in Animate lies between 0 and 0.4, matching this length.
		length = 0.4f;
		// On an event page the timeline is only placed when the event manager reports at least one
		// event; every other page type always places it.
		if( CSingleton< CFreePlaySceneMgr >.Instance.pageType != EFreePlayPage.EVENT || CGlobalMgr.EventMgr.getEvent().Count > 0){
			AnimateAt(0,-1.0f);
		}
	} 

	private void FreePlayLoadEnded(){ 
		// Goes through a coroutine so the show can be delayed by one frame.
		StartCoroutine(StartPlayWait());
	}
	
	IEnumerator  StartPlayWait(){ 
		// Yielding 0 resumes on the next frame, so Show runs one frame after this message rather
		// than inside it.
		yield return 0;
		// Uses the same page check as Start, so an event page with no events never animates in.
		if(CSingleton< CFreePlaySceneMgr >.Instance.pageType != EFreePlayPage.EVENT || CGlobalMgr.EventMgr.getEvent().Count > 0){
			
			Show(1.0f,true) ;
		}
	}

	
	/// <summary>
	/// Set by Show and Hide; when false, Animate leaves the start button untouched.
	/// </summary>
	private bool startBtnAnim = true;

	// Update is called once per frame
	void Update () {
	    AnimUpdate() ; 
	}

	/// <summary>
	/// Every block below is independent and is checked on each update. Under/over pairs switch an
	/// object off before a threshold and on after it, so moving back past the threshold hides the
	/// object again.
	/// </summary>
	public override void Animate () { 


        // Lower is disabled at the very start so nothing is visible before its slide begins.
        if (under(0.01f))
            Lower.gameObject.SetActive(false);
        if (over(0.01f))
            Lower.gameObject.SetActive(true);
        if (inside(0, 0.25f))
        {
            BaseF.colorTo = (Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            // Only x and y move; every slide in this method reuses the object's current z, so draw
            // depth stays unchanged.
            Lower.transform.localPosition = Vector3.Lerp(new Vector3(0, -200, Lower.transform.localPosition.z), new Vector3(0, 0, Lower.transform.localPosition.z), qu_t);
        }
        
        if (inside(0.12f, 0.27f))
        { 
            // The three level tiles fade in staggered: tile 0 from 0.12 over 0.15, then tiles 1
            // and 2 from 0.22 and 0.27 over 0.1 each.
            levelBtn.tiles[0].color.colorTo=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            levelNumber.color=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
        }
        if (inside(0.22f, 0.32f))
        {
            levelBtn.tiles[1].color.colorTo=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));  
        }
        if (inside(0.27f, 0.37f))
        {
            levelBtn.tiles[2].color.colorTo=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));  
        }
        if (inside(0.10f, 0.25f))
        {
            LineColor.colorTo=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
        }
        if (inside(0.10f, 0.30f))
        {
            // The line grows from zero width to 1580 along x. The next window then stretches it a
            // further 50 units to 1630 while LineL scales up from nothing.
            Line.localScale = (Vector3.Lerp(new Vector3(0, 1, 1), new Vector3(1580, 1, 1), qu_t));
        }
        if (inside(0.30f, 0.35f))
        {
            LineL.localScale = (Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(1, 1, 1), t));
            Line.localScale = (Vector3.Lerp(new Vector3(1580, 1, 1), new Vector3(1630, 1, 1), t));
        }


        if (under(0.22f))
            BaseR.gameObject.SetActive(false);
        if (over(0.22f))
            BaseR.gameObject.SetActive(true);
        if (inside(0.22f, 0.32f))
        {
            BaseR.colorTo=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            // Both side bases slide 100 units inward with the same window and easing: BaseR moves
            // from x 1060 to 960, and BaseL from -1060 to -960.
            BaseR.transform.localPosition = Vector3.Lerp(new Vector3(1060, 0, BaseR.transform.localPosition.z), new Vector3(960, 0, BaseR.transform.localPosition.z), sm_t);
            levelname.current.color = (Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
        }

        if (under(0.22f))
            BaseL.gameObject.SetActive(false);
        if (over(0.22f))
            BaseL.gameObject.SetActive(true);
        if (inside(0.22f, 0.32f))
        {
            BaseL.colorTo=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            BaseL.transform.localPosition = Vector3.Lerp(new Vector3(-1060, 0, BaseL.transform.localPosition.z), new Vector3(-960, 0, BaseL.transform.localPosition.z), sm_t);
        }

		// grade.now can be null when no grade is shown, so every grade step checks it first. Its
		// sprite and scale start at 0.1, while the particle only starts at 0.2 and stops at a
		// scale of 0.6.
		if (under(0.2f) && grade.now!=null)
            grade.now.gameObject.SetActive(false);
        if (over(0.2f) && grade.now!=null)
            grade.now.gameObject.SetActive(true);
        if (inside(0.2f, 0.4f) && grade.now!=null)
            grade.now.particle.transform.localScale = (Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(0.6f, 0.6f, 0.6f), qu_t));
        if (inside(0.1f, 0.3f) && grade.now!=null)
        {
            grade.now.transform.localScale = (Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(1f, 1f, 1f), qu_t));
            grade.now.sp.color= (Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
        }

        if (under(0.2f))
            ScoreSubPage.gameObject.SetActive(false);
        if (over(0.2f))
            ScoreSubPage.gameObject.SetActive(true);
        if (inside(0.2f, 0.35f))
        {
            ScoreSubPage.colorTo=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
        }

        if (inside(0.25f, 0.35f))
        {
            // The score numbers keep their own RGB and only their alpha goes from 0 to 1, unlike
            // the white fades elsewhere.
            Score.color= (Color.Lerp(
                new Color(Score.color.r, Score.color.g, Score.color.b, 0),
                new Color(Score.color.r, Score.color.g, Score.color.b, 1), t));
            P.color =(Color.Lerp(
                new Color(P.color.r, P.color.g, P.color.b, 0),
                new Color(P.color.r, P.color.g, P.color.b, 1), t));
            G.color = (Color.Lerp(
                new Color(G.color.r, G.color.g, G.color.b, 0),
                new Color(G.color.r, G.color.g, G.color.b, 1), t));
            M.color =(Color.Lerp(
                new Color(M.color.r, M.color.g, M.color.b, 0),
                new Color(M.color.r, M.color.g, M.color.b, 1), t));
        }
        if (inside(0.2f, 0.4f))
            ScoreSubPage.transform.localPosition = (Vector3.Lerp(new Vector3(-859, 146, ScoreSubPage.transform.localPosition.z), new Vector3(-659, 146, ScoreSubPage.transform.localPosition.z), qu_t));

        if (inside(0.15f, 0.35f))
        {
            songName.color= (Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            // Song and author names slide left by 55 and 14 units while fading; the author starts
            // 0.1 later.
            songName.transform.localPosition = (Vector3.Lerp(new Vector3(700, 95, songName.transform.localPosition.z), new Vector3(645, 95, songName.transform.localPosition.z), sm_t));
        }
        if (inside(0.25f, 0.4f))
        {
            authorName.color=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            authorName.transform.localPosition = (Vector3.Lerp(new Vector3(700, 36, authorName.transform.localPosition.z), new Vector3(686, 36, authorName.transform.localPosition.z), sm_t));
        }
        if (inside(0.2f, 0.4f))
        {
            Mod.colorTo=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            Mod.transform.localPosition = (Vector3.Lerp(new Vector3(360, 0, Mod.transform.localPosition.z), new Vector3(388, 0, Mod.transform.localPosition.z), qu_t));
        }

        if (inside(0.1f, 0.3f))
        {
            Title.color= (Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            // The title drops 100 units, from y 640 to 540.
            Title.transform.localPosition = (Vector3.Lerp(new Vector3(-960, 640, Title.transform.localPosition.z), new Vector3(-960, 540, Title.transform.localPosition.z), qu_t));
        }

        if (under(0.2f))
            PageName.gameObject.SetActive(false);
        if (over(0.2f))
            PageName.gameObject.SetActive(true);
        if (inside(0.2f, 0.4f))
        {
            PageName.colorTo= (Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            PageName.transform.localPosition = (Vector3.Lerp(new Vector3(-1490, 0, PageName.transform.localPosition.z), new Vector3(-1390, 0, PageName.transform.localPosition.z), qu_t));
        }

        if (under(0.1f))
            MenuBase.gameObject.SetActive(false);
        if (over(0.1f))
            MenuBase.gameObject.SetActive(true);
        if (inside(0.1f, 0.25f))
        {
            MenuBase.colorTo= (Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            // The three top buttons each drop 50 units into place, starting at 0.1, 0.15 and 0.18,
            // and each icon fades in after its base.
            MenuBase.transform.localPosition = (Vector3.Lerp(new Vector3(-123, 50, MenuBase.transform.localPosition.z), new Vector3(-123, 0, MenuBase.transform.localPosition.z), sm_t));
        }
        if (inside(0.2f, 0.3f))
            MenuBtn.color=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));

        if (under(0.15f))
            StoreBase.gameObject.SetActive(false);
        if (over(0.15f))
            StoreBase.gameObject.SetActive(true);
        if (inside(0.15f, 0.3f))
        {
            StoreBase.color= (Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            StoreBase.transform.localPosition = (Vector3.Lerp(new Vector3(-363, 50, StoreBase.transform.localPosition.z), new Vector3(-363, 0, StoreBase.transform.localPosition.z), sm_t));
        }
        if (inside(0.3f, 0.38f))
            StoreBtn.color= (Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));

        if (inside(0.18f, 0.33f))
        {
            SortBase.color= (Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));
            SortBase.transform.localPosition = (Vector3.Lerp(new Vector3(-603, 50, SortBase.transform.localPosition.z), new Vector3(-603, 0, SortBase.transform.localPosition.z), sm_t));
        }
        // SortBase has no active toggle. Before 0.18 it is parked 500 units up instead, and at
        // 0.18 its window starts moving it from y 50 down to 0.
        if (under(0.18f))
            SortBase.transform.localPosition = (new Vector3(-603, 500, SortBase.transform.localPosition.z));
        if (inside(0.33f, 0.4f))
            SortBtn.colorTo=(Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t));


        // The start button is only driven when the last Show or Hide allowed it; over(0.2)
        // requests it shown and under(0.3) requests it hidden.
        if (startBtnAnim)
        {
            if (over(0.2f))
                startBtn.Show(true, true);
            if (under(0.3f))
                startBtn.Show(false, true);
        }

    }


}
