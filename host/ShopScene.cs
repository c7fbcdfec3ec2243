/*
 * Builds the shop scene when the host loads "Shop". Build registers the background package,
 * creates the inactive scene manager with three item assets and two currency counters, then builds
 * the shop UI prefab before activating the manager, so the manager's Awake sees every field set.
 * ShopPrefab wires four page managers to their row prefabs; each row is built inactive, given its
 * children and references, then passed to Register, which adds the listed components, hands it to
 * the engine by id and only then activates it. Scroller and Holders fill fields by name through
 * reflection, so those names must match the game's types exactly.
 */
using System.Linq;
using UnityEngine;
using static SceneParts;

// What the "Shop" scene holds: the scene manager with its item assets and currency counters, and the
// shop UI prefab (four pages with their row prefabs, tabs, scrollers, audio and cover) it instantiates.
public static class ShopScene
{
	/// <summary>
	/// The order of this list sets the order of each item's descriptions and of each tab's sprite
	/// sets.
	/// </summary>
	static readonly C4_ShopUI_MultiLangManager.Language[] Languages = { C4_ShopUI_MultiLangManager.Language.English, C4_ShopUI_MultiLangManager.Language.Chinese, C4_ShopUI_MultiLangManager.Language.Japanese };

	static C4_ShopUI_ItemDataScriptableObject Item(string uid, C4_ShopUI_PriceType.PriceType type, string price)
	{
		var item = ScriptableObject.CreateInstance<C4_ShopUI_ItemDataScriptableObject>();
		// UID and display name are the same string. For example, Item("Exp2", Bit, "100") gives
		// three descriptions with the previews "Exp2 English", "Exp2 Chinese" and "Exp2 Japanese".
		item.UID = item.itemName = uid;
		item.itemPriceType = type;
		item.itemPrice = price;
		// The backslash is escaped, so each detail string holds a backslash followed by n, not a
		// line break.
		item.descriptionInfoList = Languages.Select(l => new C4_ShopUI_ItemDataScriptableObject.DescriptionInfo { language = l, itemPreviewDescription = uid + " " + l, itemDetailDescriptionText = uid + "\\ndetail" }).ToArray();
		return item;
	}

	public static CShopSceneMgr Build()
	{
		// The sprite is registered under the same id that the background audio player is given
		// further down.
		AddPackage("Shop_Background", NewSprite());

		var go = Go("ShopSceneMgr", null, false);
		var mgr = go.AddComponent<CShopSceneMgr>();
		mgr.Premium = Item("Premium", C4_ShopUI_PriceType.PriceType.Bit, "500");
		mgr.Exp2 = Item("Exp2", C4_ShopUI_PriceType.PriceType.Bit, "100");
		mgr.Chip = Item("Assist10", C4_ShopUI_PriceType.PriceType.Bit, "250");
		// Both counters are CShopSetBit components. Only the fragment counter has its currency
		// set; the bit counter keeps the field's default.
		mgr.setBit = Child<CShopSetBit>(go, "setBit");
		mgr.setFrag = Child<CShopSetBit>(go, "setFrag");
		mgr.setFrag.toChange = CShopSetBit.Curreny.FRAG;
		// The prefab is built and registered while the manager is still inactive, so it is in
		// place before the manager's Awake.
		mgr.shopPrefab = ShopPrefab();
		go.SetActive(true);
		return mgr;
	}

	static GameObject ShopPrefab()
	{
		// The root stays inactive through all the wiring below until Register activates it at the
		// end.
		var root = Prefab("ShopUI");
		var master = root.AddComponent<C4_ShopUI_MasterManager>();
		root.AddComponent<C4_ShopUI_MultiLangManager>();
		master.backButton = Button(root, "back");
		// This text and the bit page below are both direct children of the root named "bits", so a
		// lookup by that name finds two objects.
		master.bitText = Child<TextMesh>(root, "bits");
		master.fragText = Child<TextMesh>(root, "frags");
		master.screenBlackOverlay = Child<SpriteRenderer>(root, "overlay");

		master.packageManager = Child<C4_ShopUI_PackagePageManager>(root, "packages");
		master.packageManager.packagePrefabExcludeSongIcon = PackagePrefab();
		master.packageManager.songIconPrefab = SongIconPrefab();
		master.itemManager = Child<C4_ShopUI_ItemPageManager>(root, "items");
		master.itemManager.itemNonIconPrefab = ItemPrefab();
		// The icon prefab is an empty object; Register adds the sprite switcher and, because of
		// that switcher, a SpriteRenderer.
		master.itemManager.itemIconPrefab = Register(Prefab("itemIcon"), "itemIcon", typeof(C4_ShopUI_SongIconSwitchSprite));
		master.musicManager = Child<C4_ShopUI_MusicPageManager>(root, "music");
		// The row prefab is stored by field name through reflection, unlike the other three pages.
		Set(master.musicManager, "musicPrefab", MusicPrefab());
		master.bitManager = Child<C4_ShopUI_BitPageManager>(root, "bits");
		master.bitManager.bitPrefab = BitPrefab();

		var scroll = Child<C4_ShopUI_ScrollWhenBlockerHolding>(root, "scroll");
		scroll.packageScroller = Scroller<C4_ShopUI_UpdateScrollerLimit_Package>(root, master.packageManager);
		scroll.itemScroller = Scroller<C4_ShopUI_UpdateScrollerLimit_Item>(root, master.itemManager);
		scroll.musicScroller = Scroller<C4_ShopUI_UpdateScrollerLimit_Music>(root, master.musicManager);
		scroll.bitScroller = Scroller<C4_ShopUI_UpdateScrollerLimit_Bit>(root, master.bitManager);

		var pages = Child<C4_ShopUI_PageSelection>(root, "pages");
		// The tab buttons are created in this same page order: package, item, music, bit.
		pages.pages = new[] { master.packageManager.transform, master.itemManager.transform, master.musicManager.transform, master.bitManager.transform };
		pages.pageButtons = new[] { "tab_package", "tab_item", "tab_music", "tab_bit" }.Select(n => Button(pages.gameObject, n)).ToArray();
		// Each tab gets one sprite pair per language, named by tab and language. For example,
		// "tab_itemJapanese" names both the up and the down sprite, though they are separate
		// Sprite objects.
		foreach (var tab in pages.pageButtons)
			tab.gameObject.AddComponent<C4_ShopUI_MultiLangCUIButton>().buttonSpriteSet = Languages.Select(l => new C4_ShopUI_MultiLangCUIButton.MultiLangCUIButtonData { lang = l, upSprite = NewSprite(tab.name + l), downSprite = NewSprite(tab.name + l) }).ToArray();
		scroll.pageSelectionScript = pages;

		var audio = Child<C4_Shop_UI_AudioManager>(root, "audio");
		audio.backgroundAudioPlayer = Child<C4_Shop_UI_AudioPlayer>(audio.gameObject, "bgm");
		audio.backgroundAudioPlayer.AudioClipID = "Shop_Background";
		audio.BGM = new AudioClip { name = "shop_bgm", length = 60, frequency = 44100 };
		var cover = Child<C4_ShopUI_BGCoverManager>(root, "cover");
		cover.currentSpriteRenderer = Child<SpriteRenderer>(cover.gameObject, "current");
		cover.oldSpriteRenderer = Child<SpriteRenderer>(cover.gameObject, "old");
		return Register(root, "ShopUI");
	}

	// The page's drag area, with its scroller and its limit updater (which reads the page).
	static C4_ShopUI_PageScroller Scroller<TLimit>(GameObject root, MonoBehaviour page) where TLimit : MonoBehaviour
	{
		var go = Go("scroll_" + page.name, root);
		go.AddComponent<BoxCollider2D>();
		var scroller = go.AddComponent<C4_ShopUI_PageScroller>();
		scroller.page = page.transform;
		// The page's scrollerScript gets the drag area's GameObject, while the limit's
		// scrollerScript gets the scroller component.
		Set(page, "scrollerScript", go);
		var limit = go.AddComponent<TLimit>();
		Set(limit, "scrollerScript", scroller);
		// This takes the one public field of the limit whose type is exactly the page's class,
		// such as a C4_ShopUI_ItemPageManager field on the item limit. Single throws if there is
		// no such field or more than one.
		typeof(TLimit).GetFields().Single(f => f.FieldType == page.GetType()).SetValue(limit, page);
		return scroller;
	}

	// Buy, detail and back holders (each with one button), an owned mark and a buy button manager.
	static void Buttons(GameObject row, bool detail)
	{
		// Child<Transform> returns the new object's own Transform, so each holder is a plain empty
		// object.
		var buy = Child<Transform>(row, "buyHolder").gameObject;
		var manager = row.AddComponent<C4_ShopUI_BuyButtonManager>();
		manager.originalBuyButton = Button(buy, "buy").gameObject;
		manager.ownedBuyButton = Child<SpriteRenderer>(buy, "owned").gameObject;
		// Rows built without detail (the music and bit rows) stop here, leaving no detailHolder
		// for Holders to find.
		if (!detail) return;
		Button(Child<Transform>(row, "detailHolder").gameObject, "detail");
		Button(Child<Transform>(row, "backHolder").gameObject, "detailBack");
	}

	// Points a row's buttons reference at the holders that Buttons made.
	static T Holders<T>(T refs) where T : MonoBehaviour
	{
		Set(refs, "buyButtonHolder", Named(refs, "buyHolder"));
		// Buttons must have run on the row first; otherwise buyButtonHolder is set to null. A
		// missing detailHolder ends the method, and both detail fields stay unset.
		if (Named(refs, "detailHolder") == null) return refs;
		Set(refs, "detailButtonHolder", Named(refs, "detailHolder"));
		Set(refs, "detailButtonBackHolder", Named(refs, "backHolder"));
		return refs;
	}

	static Transform Named(Component parent, string name)
	{
		// Searches only the direct children and returns the first one with that name, or null when
		// there is none.
		return parent.transform.Cast<Transform>().FirstOrDefault(t => t.name == name);
	}

	static GameObject PackagePrefab()
	{
		var row = Prefab("package");
		Buttons(row, true);
		var refs = Holders(row.AddComponent<C4_ShopUI_PackagePrefabButtonsReference>());
		refs.priceString = Child<TextMesh>(row, "price");
		refs.nameTextMesh = Child<TextMesh>(row, "name");
		refs.nameSprite = Child<SpriteRenderer>(row, "nameSprite");
		refs.songNames = Enumerable.Range(0, 4).Select(i => Child<SpriteRenderer>(row, "songName" + i)).ToArray();
		row.AddComponent<C4_ShopUI_PackageHolderManager>().packagePrefabButtonReference = refs;
		row.AddComponent<C4_ShopUI_PackagePrefabAnimator>();
		return Register(row, "package");
	}

	static GameObject SongIconPrefab()
	{
		var icon = Prefab("songIcon");
		icon.AddComponent<BoxCollider2D>();
		return Register(icon, "songIcon", typeof(C4_ShopUI_SongIconSwitchSprite), typeof(C4_Shop_UI_AudioPlayer));
	}

	static GameObject ItemPrefab()
	{
		var row = Prefab("item");
		Buttons(row, true);
		var refs = Holders(row.AddComponent<C4_ShopUI_ItemPrefabButtonsReference>());
		var anim = row.AddComponent<C4_ShopUI_ItemPrefabAnimator>();
		anim.bottomWhiteLine = Child<SpriteRenderer>(row, "line").gameObject;
		// These read the holders that Holders just set; they exist because Buttons ran with detail
		// on.
		anim.buyButton = refs.buyButtonHolder.gameObject;
		anim.detailButton = refs.detailButtonHolder.gameObject;
		anim.detailBackButton = refs.detailButtonBackHolder.gameObject;
		anim.detailDescriptionSprite = Child<SpriteRenderer>(row, "detailSprite");
		anim.detailDescriptionText = Child<TextMesh>(row, "detailText");
		anim.detailDescriptionText.gameObject.AddComponent<MeshRenderer>();
		anim.previewDescriptionText = Child<TextMesh>(row, "preview");
		anim.previewDescriptionText.gameObject.AddComponent<C4_ShopUI_ItemPage_SetItemPreviewDescription>();
		Child<TextMesh>(row, "name").gameObject.AddComponent<C4_ShopUI_ItemPage_SetItemName>();
		Child<TextMesh>(row, "price").gameObject.AddComponent<C4_ShopUI_ItemPage_SetItemPrice>();
		PriceType(row);
		return Register(row, "item");
	}

	static GameObject MusicPrefab()
	{
		var row = Prefab("musicRow");
		Buttons(row, false);
		var holder = row.AddComponent<C4_ShopUI_MusicHolderManager>();
		holder.musicPrefabbuttonsRef = Holders(row.AddComponent<C4_ShopUI_MusicPrefabButtonReference>());
		holder.setNameTextMeshScript = Child<C4_ShopUI_SetNameTextMesh>(row, "name");
		holder.setNameTextMeshScript.gameObject.AddComponent<TextMesh>();
		holder.setNameSpriteScript = Child<C4_ShopUI_SetNameSprite>(row, "nameSprite");
		holder.setNameSpriteScript.gameObject.AddComponent<SpriteRenderer>();
		holder.setPriceTypeIconScript = PriceType(row);
		holder.setPriceStringScript = Child<C4_ShopUI_SetPriceString>(row, "price");
		holder.setPriceStringScript.gameObject.AddComponent<TextMesh>();
		holder.DescTextMesh = Child<TextMesh>(row, "desc");
		// The preview's switcher sits on a child object, which Register's check on the root does
		// not see, so its SpriteRenderer is added here.
		var icon = Child<C4_Shop_UI_AudioPlayer>(row, "preview").gameObject;
		icon.AddComponent<BoxCollider2D>();
		icon.AddComponent<C4_ShopUI_SongIconSwitchSprite>();
		icon.AddComponent<SpriteRenderer>();
		holder.musicLevelController = Child<C4_ShopUI_MusicLevelController>(row, "levels");
		// Five levels in this order; BASIC fills the casual slot, and the rest follow by index up
		// to giga.
		var levels = new[] { EMapLevelName.BASIC, EMapLevelName.NORMAL, EMapLevelName.HARD, EMapLevelName.MEGA, EMapLevelName.GIGA }.Select(l =>
		{
			var level = Child<C4_ShopUI_MusicLevelPrefabControl>(holder.musicLevelController.gameObject, "level_" + l);
			level.BGWhite = Child<SpriteRenderer>(level.gameObject, "bg");
			level.arrow = Child<SpriteRenderer>(level.gameObject, "arrow");
			level.lockIcon = Child<SpriteRenderer>(level.gameObject, "lock");
			level.levelText = Child<TextMesh>(level.gameObject, "text");
			level.gameObject.AddComponent<BoxCollider2D>();
			// Each level's unlock notice points back at the row's holder and carries its own
			// level.
			var notice = level.gameObject.AddComponent<C4_ShopUIMusicLevelAddUnlockNotice>();
			notice.musicHolderManager = holder;
			notice.songLevel = l;
			return level;
		}).ToArray();
		var c = holder.musicLevelController;
		c.casual = levels[0]; c.normal = levels[1]; c.hard = levels[2]; c.mega = levels[3]; c.giga = levels[4];
		return Register(row, "musicRow");
	}

	static C4_ShopUI_SetPriceTypeIcon PriceType(GameObject row)
	{
		var icon = Child<C4_ShopUI_SetPriceTypeIcon>(row, "priceType");
		icon.gameObject.AddComponent<SpriteRenderer>();
		icon.bitIcon = NewSprite("bit");
		icon.fragIcon = NewSprite("frag");
		return icon;
	}

	static GameObject BitPrefab()
	{
		var row = Prefab("bitRow");
		Buttons(row, false);
		Holders(row.AddComponent<C4_ShopUI_BitPrefabButtonsReference>());
		Child<TextMesh>(row, "name").gameObject.AddComponent<C4_ShopUI_BitPage_SetBitName>();
		Child<TextMesh>(row, "price").gameObject.AddComponent<C4_ShopUI_BitPage_SetBitPrice>();
		return Register(row, "bitRow");
	}

	// A prefab is built inactive (no Awake), then handed to the engine as an asset.
	static GameObject Prefab(string name)
	{
		return Go(name, null, false);
	}

	static GameObject Register(GameObject prefab, string id, params System.Type[] components)
	{
		foreach (var t in components) prefab.AddComponent(t);
		// Any prefab with the song icon switcher on its root also gets a SpriteRenderer here, so
		// the song icon and item icon prefabs do not add one themselves.
		if (prefab.GetComponent<C4_ShopUI_SongIconSwitchSprite>() != null) prefab.AddComponent<SpriteRenderer>();
		EngineHost.AddAsset(id, prefab);
		// Activating last means each component's Awake runs with its references already set.
		prefab.SetActive(true);
		return prefab;
	}
}
