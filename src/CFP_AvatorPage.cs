/*
 * Builds the avatar screen from the global avatar list. Start fills two scrolling views with
 * buttons for the avatars the player owns: one view for characters, and one for parts laid out in
 * title, front and back rows. Each row is padded with empty placeholder tiles. Clicking a
 * character button highlights it, applies it through the CFP_Avator singleton and refreshes the
 * name and skill panel via setAvatorUI; clicking a part only moves the highlight. ChangePage
 * toggles between the two pages, and Update slides PageTransformView toward the chosen page's
 * position each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class CFP_AvatorPage : MonoBehaviour {

	public enum Page{
		Char,
		Parts,
	}

	/// <summary>
	/// Character buttons keyed by avatar id. The click handler walks it so only the clicked button
	/// stays highlighted, and setAvatorPage uses it to find the saved avatar's button.
	/// </summary>
	private Dictionary<string, CFP_Avator_Btn> AvatorBtns = new Dictionary<string, CFP_Avator_Btn>();
	/// <summary>
	/// The buttons of all three parts rows share this one dictionary, so selecting a title also
	/// clears a highlighted front or back part.
	/// </summary>
	private Dictionary<string , CFP_Avator_Btn> PartsBtns = new Dictionary<string, CFP_Avator_Btn>();

	public GameObject AvatorBtnPF;
	public GameObject EmptyAvatorBtnPF;

	[Space(10)]
	public RectTransform CharView;
	public RectTransform PartsView;

	public Text AvatorName;

	/// <summary>
	/// Parallel slot arrays for the skill panel. setAvatorUI indexes 0..2 in each, so each array
	/// needs at least three entries.
	/// </summary>
	public Text[] SKillType;
	public Text[] SKillInfo;
	public Text[] SKillDesc;
	public GameObject[] SKillEmpty;

	public AudioClip clickfx;

	public RectTransform PageTransformView;

	public CUI_Button CharPageBtn;
	public CUI_Button PartsBtn;

	public GameObject CharIndicator;
	public GameObject PartsIndicator;

	/// <summary>
	/// Current page. It starts on Char, which matches the Update target of y 0.
	/// </summary>
	Page page = Page.Char;

	void Start () {
		// With no avatar list loaded, nothing is built and the page buttons get no handlers, so
		// page switching stays inert.
		if (CAvatorList.g_avatorList == null){
			return;
		}

		setAvatorPage ();
		setPartsPage ();

		// Both buttons just toggle. ChangePage then hides the button that was pressed and shows
		// the other one.
		CharPageBtn.onPressedEvent += delegate {
			ChangePage ();		
		};

		PartsBtn.onPressedEvent += delegate {
			ChangePage ();
		};
	}

	/// <summary>
	/// Sorts the owned non-character avatars into title, front and back lists and lays them out in
	/// PartsView. Avatars whose type matches none of the three are skipped.
	/// </summary>
	void setPartsPage(){
		List<CAvatorList.AvatorInfo> FrontInfos = new List<CAvatorList.AvatorInfo> ();
		List<CAvatorList.AvatorInfo> BackInfos = new List<CAvatorList.AvatorInfo> ();
		List<CAvatorList.AvatorInfo> TitleInfos = new List<CAvatorList.AvatorInfo> ();

		CSaveFactory2.PlayerInfo player = CGlobalMgr.SaveMgr.saveData.PlayerInfo;

		for (int i = 0; i < CAvatorList.g_avatorList.avators.Count; i++) {
			if (player.isItemOwned(CAvatorList.g_avatorList.avators[i].id) && CAvatorList.g_avatorList.avators[i].type != CAvatorList.EAvatorType.CHAR){
				if (CAvatorList.g_avatorList.avators[i].type == CAvatorList.EAvatorType.BACK){
					BackInfos.Add (CAvatorList.g_avatorList.avators[i]);
				}else if (CAvatorList.g_avatorList.avators[i].type == CAvatorList.EAvatorType.TITLE){
					TitleInfos.Add(CAvatorList.g_avatorList.avators[i]);
				}else if (CAvatorList.g_avatorList.avators[i].type == CAvatorList.EAvatorType.FRONT){
					FrontInfos.Add(CAvatorList.g_avatorList.avators[i]);
				}
			}
		}

		int count = Mathf.Max (Mathf.Max (BackInfos.Count, FrontInfos.Count), TitleInfos.Count);

		Vector2 size = PartsView.sizeDelta;
		// The widest row sets the content width: 256 for the first tile plus 250 for each further
		// tile. For example, 4 items gives 250*3+256 = 1006. With no owned parts, count is 0 and
		// the width comes out as 6.
		size.x = 250 * (count - 1) + 256;
		size.y = 300;
		PartsView.sizeDelta = size;

		// The title row sits at y -140. The front and back loops below reuse the same shape at y
		// -390 and -640, with tiles 250 apart starting at x 128.
		int c = TitleInfos.Count;
		List <CAvatorList.AvatorInfo> infos = TitleInfos;

		for (int i = 0; i < c; i++) {
			GameObject btn = Instantiate(AvatorBtnPF);
			btn.transform.parent = PartsView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140, 0);
			CFP_Avator_Btn btnObj = btn.GetComponent<CFP_Avator_Btn>();
			// A duplicate id overwrites the earlier entry, leaving the earlier button on screen
			// but outside the highlight loop.
			PartsBtns[infos[i].id] = btnObj;
			btnObj.baseImage.sprite = infos[i].thumb;
			btnObj.info = infos[i];
			// Starts deselected without animation. Because CFP_Avator_Btn starts in the selected
			// state, this call really does hide its frame.
			btnObj.Select(false, false);
			// Only plays the click sound and moves the highlight; unlike the character handler, it
			// applies nothing.
			btnObj.onPlayerSelected += delegate(CAvatorList.AvatorInfo info) {
				CSFX_Mgr.Play (this.clickfx, 1);
				foreach (KeyValuePair<string, CFP_Avator_Btn> pair in PartsBtns){
					if (pair.Key != info.id){
						pair.Value.Select(false, true);
					}else{
						pair.Value.Select(true, true);
					}
				}

			};

		}
		
		c = FrontInfos.Count;
		infos = FrontInfos;
		
		for (int i = 0; i < c; i++) {
			GameObject btn = Instantiate(AvatorBtnPF);
			btn.transform.parent = PartsView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140 - 250, 0);
			CFP_Avator_Btn btnObj = btn.GetComponent<CFP_Avator_Btn>();
			PartsBtns[infos[i].id] = btnObj;
			btnObj.baseImage.sprite = infos[i].thumb;
			btnObj.info = infos[i];
			btnObj.Select(false, false);
			btnObj.onPlayerSelected += delegate(CAvatorList.AvatorInfo info) {
				CSFX_Mgr.Play (this.clickfx, 1);
				foreach (KeyValuePair<string, CFP_Avator_Btn> pair in PartsBtns){
					if (pair.Key != info.id){
						pair.Value.Select(false, true);
					}else{
						pair.Value.Select(true, true);
					}
				}
				
			};
		}

		c = BackInfos.Count;
		infos = BackInfos;
		
		for (int i = 0; i < c; i++) {
			GameObject btn = Instantiate(AvatorBtnPF);
			btn.transform.parent = PartsView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140 - 500, 0);
			CFP_Avator_Btn btnObj = btn.GetComponent<CFP_Avator_Btn>();
			PartsBtns[infos[i].id] = btnObj;
			btnObj.baseImage.sprite = infos[i].thumb;
			btnObj.info = infos[i];
			btnObj.Select(false, false);
			btnObj.onPlayerSelected += delegate(CAvatorList.AvatorInfo info) {
				CSFX_Mgr.Play (this.clickfx, 1);
				foreach (KeyValuePair<string, CFP_Avator_Btn> pair in PartsBtns){
					if (pair.Key != info.id){
						pair.Value.Select(false, true);
					}else{
						pair.Value.Select(true, true);
					}
				}
				
			};
		}

		// Pads each row with empty tiles up to eight slots. A row that already holds eight or more
		// items gets none here.
		for (int i = TitleInfos.Count; i < 8; i++){
			GameObject btn = Instantiate(EmptyAvatorBtnPF);
			btn.transform.parent = PartsView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140, 0);
		}

		for (int i = FrontInfos.Count; i < 8; i++){
			GameObject btn = Instantiate(EmptyAvatorBtnPF);
			btn.transform.parent = PartsView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140 - 250, 0);
		}

		for (int i = BackInfos.Count; i < 8; i++){
			GameObject btn = Instantiate(EmptyAvatorBtnPF);
			btn.transform.parent = PartsView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140 - 500, 0);
		}

		// Adds four more empty tiles per row past the larger of eight and the widest row. Example:
		// widest row 10, title row 3. The loop above fills title slots 3..7, and this one fills
		// 8..13, so every row ends at slot 13.
		for (int i = Mathf.Max(TitleInfos.Count, 8); i < (Mathf.Max(count, 8) + 4); i ++) {
			GameObject btn = Instantiate(EmptyAvatorBtnPF);
			btn.transform.parent = PartsView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140, 0);
		}
		
		for (int i = Mathf.Max(FrontInfos.Count, 8); i < (Mathf.Max(count, 8) + 4); i ++) {
			GameObject btn = Instantiate(EmptyAvatorBtnPF);
			btn.transform.parent = PartsView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140 - 250, 0);
		}

		for (int i = Mathf.Max(BackInfos.Count, 8); i < (Mathf.Max(count, 8) + 4); i ++) {
			GameObject btn = Instantiate(EmptyAvatorBtnPF);
			btn.transform.parent = PartsView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140 - 500, 0);
		}

	}

	/// <summary>
	/// Builds the character row in CharView from owned CHAR avatars in list order, then restores
	/// the saved choice.
	/// </summary>
	void setAvatorPage(){
		List<CAvatorList.AvatorInfo> AvatorInfos = new List<CAvatorList.AvatorInfo> ();

		CSaveFactory2.PlayerInfo player = CGlobalMgr.SaveMgr.saveData.PlayerInfo;

		for (int i = 0; i < CAvatorList.g_avatorList.avators.Count; i++) {
			if (player.isItemOwned(CAvatorList.g_avatorList.avators[i].id) && CAvatorList.g_avatorList.avators[i].type == CAvatorList.EAvatorType.CHAR){
				AvatorInfos.Add (CAvatorList.g_avatorList.avators[i]);
			}
		}

		int c = AvatorInfos.Count;
		List<CAvatorList.AvatorInfo> infos = AvatorInfos;

		Vector2 size = CharView.sizeDelta;
		// Same width rule as the parts page; one character gives 256.
		size.x = 250 * (c - 1) + 256;
		size.y = 300;
		CharView.sizeDelta = size;

		for (int i = 0; i < c; i++) {
			GameObject btn = Instantiate(AvatorBtnPF);
			btn.transform.parent = CharView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140, 0);
			CFP_Avator_Btn btnObj = btn.GetComponent<CFP_Avator_Btn>();
			AvatorBtns[infos[i].id] = btnObj;
			btnObj.baseImage.sprite = infos[i].thumb;
			btnObj.info = infos[i];
			btnObj.Select(false, false);
			btnObj.onPlayerSelected += delegate(CAvatorList.AvatorInfo info) {
				CSFX_Mgr.Play (this.clickfx, 1);
				foreach (KeyValuePair<string, CFP_Avator_Btn> pair in AvatorBtns){
					if (pair.Key != info.id){
						pair.Value.Select(false, true);
					}else{
						pair.Value.Select(true, true);
					}
				}
				// Applies the choice through the CFP_Avator singleton, then redraws the name and
				// skill panel for it.
				CSingleton<CFP_Avator>.Instance.setAvator(info.id);
				setAvatorUI(info.id);
			};

		}

		// Pads to eight slots, then the next loop adds four more past max(c, 8). With 3
		// characters, that is 5 empties at slots 3..7 and 4 at slots 8..11.
		for (int i = c; i < 8; i++){
			GameObject btn = Instantiate(EmptyAvatorBtnPF);
			btn.transform.parent = CharView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140, 0);
		}

		for (int i = Mathf.Max(c, 8); i < (Mathf.Max(c, 8) + 4); i ++) {
			GameObject btn = Instantiate(EmptyAvatorBtnPF);
			btn.transform.parent = CharView;
			btn.transform.localPosition = new Vector3(128 + i * 250, -140, 0);
		}


		// Reflects the saved avatar without animation. If it is not among the owned characters, no
		// button is highlighted and the skill panel keeps its scene defaults.
		if (AvatorBtns.ContainsKey(CGlobalMgr.SaveMgr.saveData.PlayerInfo.AvatorID)){
			AvatorBtns[CGlobalMgr.SaveMgr.saveData.PlayerInfo.AvatorID].Select(true, false);
			setAvatorUI(CGlobalMgr.SaveMgr.saveData.PlayerInfo.AvatorID);
		}

	} 

	/// <summary>
	/// Shows the name and up to three skills for a character id. Ids that are missing or not of
	/// CHAR type leave the panel unchanged.
	/// </summary>
	public void setAvatorUI(string id){
		CAvatorList.AvatorInfo info = CAvatorList.g_avatorList [id];
		if (info == null) {
			return;
		}

		if (info.type != CAvatorList.EAvatorType.CHAR)
		{
			return;
		}

		this.AvatorName.text = info.name;

		// Resets all three slots to the empty placeholder so a character with fewer skills does
		// not keep the previous character's entries.
		for (int i = 0; i < 3; i++){
			SKillDesc[i].gameObject.SetActive(false);
			SKillInfo[i].gameObject.SetActive(false);
			SKillType[i].gameObject.SetActive(false);
			SKillEmpty[i].SetActive(true);
		}

		// Expects at most three skills, since a fourth would index past the slot arrays. A NONE
		// skill, or a getter that returns null, leaves the slot blank with its empty placeholder
		// hidden.
		for (int i = 0; i < info.skills.Count; i ++){

			this.SKillEmpty[i].SetActive(false);

			CAvatorList.AvatorSkill skill = info.skills[i];

			switch (skill.type){
			case CAvatorList.EAvatorSkill.NONE:

				break;

			case CAvatorList.EAvatorSkill.EXP_BOOST:
				
				CAvatorList.AvatorSkill.ExpBoost expBoost = skill.GetEXPBoost();

				if (expBoost != null){

					SKillType[i].text = "Exp";
					SKillType[i].gameObject.SetActive(true);
					
					// The two-section format forces a sign and at least two digits: 5 gives +05%,
					// -12 gives -12%, and 0 takes the first section and shows +00%.
					SKillInfo[i].text = string.Format("{0:+00;-00}%", expBoost.percent);
					SKillInfo[i].gameObject.SetActive(true);

				}

				break;

			case CAvatorList.EAvatorSkill.EXP_BOOST_GENRE:
				
				CAvatorList.AvatorSkill.ExpGenreBoost expGenreBoost = skill.GetEXPGenreBoost();
				
				if (expGenreBoost != null){

					SKillType[i].text = "Exp";
					SKillType[i].gameObject.SetActive(true);
					
					SKillInfo[i].text = string.Format("{0:+00;-00}%", expGenreBoost.percent);
					SKillInfo[i].gameObject.SetActive(true);

					SKillDesc[i].text = "(" + expGenreBoost.genre + ")";
					SKillDesc[i].gameObject.SetActive(true);

				}
				
				break;

			case CAvatorList.EAvatorSkill.HP_BOOST:

				CAvatorList.AvatorSkill.HpBoost hpBoost = skill.GetHpBoost();
				
				if (hpBoost != null){

					SKillType[i].text = "Hp";
					SKillType[i].gameObject.SetActive(true);
					
					SKillInfo[i].text = string.Format("{0:+00;-00}%", hpBoost.percent);
					SKillInfo[i].gameObject.SetActive(true);
					
				}
				
				break;

			case CAvatorList.EAvatorSkill.HEAL_BOOST:

				CAvatorList.AvatorSkill.HealBoost healBoost = skill.GetHealBoost();
				
				if (healBoost != null){

					SKillType[i].text = "Heal";
					SKillType[i].gameObject.SetActive(true);

					SKillInfo[i].text = string.Format("{0:+00;-00}%", healBoost.percent);
					SKillInfo[i].gameObject.SetActive(true);
					
				}
				
				break;

			case CAvatorList.EAvatorSkill.HEAL_BOOST_TYPE:
				
				CAvatorList.AvatorSkill.HealBoostType healBoostType = skill.GetHealBoostType();
				
				if (healBoostType != null){

					SKillType[i].text = "Heal";
					SKillType[i].gameObject.SetActive(true);
					
					SKillInfo[i].text = string.Format("{0:+00;-00}%", healBoostType.percent);
					SKillInfo[i].gameObject.SetActive(true);

					SKillDesc[i].text = "(" + healBoostType.type + ")";
					SKillDesc[i].gameObject.SetActive(true);
					
				}
				
				break;

			case CAvatorList.EAvatorSkill.DAMAGE:

				CAvatorList.AvatorSkill.DamageBonus damageBonus = skill.GetDamageBonus();
				
				if (damageBonus != null){
					
					SKillType[i].text = "Damage";
					SKillType[i].gameObject.SetActive(true);
					
					SKillInfo[i].text = string.Format("{0:+00;-00}%", damageBonus.percent);
					SKillInfo[i].gameObject.SetActive(true);

					// The damage bonus always carries the fixed (MISS) description.
					SKillDesc[i].text = "(MISS)";
					SKillDesc[i].gameObject.SetActive(true);
					
				}
				
				break;

			}
		}

	}

	/// <summary>
	/// Acts only when the page actually changes. It swaps which indicator and which toggle button
	/// are visible; the slide itself happens in Update.
	/// </summary>
	public void ChangePage(Page page) {
		if (this.page == page) {
			return;
		}

		this.page = page;

		if (page == Page.Parts) {
			CharIndicator.SetActive(true);
			PartsIndicator.SetActive(false);
			PartsBtn.gameObject.SetActive(false);
			CharPageBtn.gameObject.SetActive(true);
		} else {
			PartsIndicator.SetActive(true);
			CharIndicator.SetActive(false);
			PartsBtn.gameObject.SetActive(true);
			CharPageBtn.gameObject.SetActive(false);
		}
	}

	public void ChangePage(){
		if (page == Page.Parts) {
			ChangePage(Page.Char);
		} else {
			ChangePage(Page.Parts);
		}
	}

	// Update is called once per frame
	void Update () {
		// Eases the page container toward y 0 for Char or y 780 for Parts. Each frame covers
		// 10*deltaTime of the remaining distance, about a sixth at 60 fps. Approximately stops the
		// writes once the container arrives.
		Vector3 targetPos = new Vector3 (0, 0, -10);

		if (page == Page.Parts) {
			targetPos = new Vector3 (0, 780, -10);
		}
		
		if (!Mathf.Approximately (PageTransformView.transform.localPosition.y, targetPos.y)) {
			PageTransformView.transform.localPosition = Vector3.Lerp(PageTransformView.transform.localPosition, targetPos, 10 * Time.deltaTime);
		}
	}



}
