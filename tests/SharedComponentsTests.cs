/*
 * Tests shared game components on their own: localization, press detection, number counters,
 * colour followers, platform switches, animation timelines, mesh drawing, the pause blur and list
 * and compression helpers. Each test builds just the objects a component needs with the SceneParts
 * helpers and sets their private fields through Set. It then steps EngineHost frames or time and
 * checks the resulting text, sprites, meshes and camera state. The two nested subclasses count the
 * callbacks of the abstract press and animation types, so the tests can see how often each fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneParts;

public class SharedComponentsTests : TestBase
{
	// A collider's click-or-hold component, as the shop's audio players derive it.
	class ClickHold : C4_ClickHoldEvent
	{
		/// <summary>
		/// Each counter goes up by one per call of its matching override.
		/// </summary>
		public int clicks, holdStarts, holding, holdEnds;
		protected override void onClick() { clicks++; }
		protected override void onHolding() { holding++; }
		protected override void onHoldStart() { holdStarts++; }
		protected override void onHoldEnd() { holdEnds++; }
	}

	// A timeline with one mark at its middle, as the song select's animations derive it.
	class Timeline : CAnim
	{
		public int overs, unders;
		public override void Animate()
		{
			// Counts how many times one drawn pose passes the 0.5 mark going forward (over) or
			// backward (under).
			if (over(0.5f)) overs++;
			if (under(0.5f)) unders++;
		}
	}

	[Fact]
	public void EveryKeyHasTextInEachLanguageAndTheTextFollowsALanguageChange()
	{
		var src = new DirectoryInfo(AppContext.BaseDirectory);
		// The test walks up from the output folder until a parent contains src, so it finds the
		// sources wherever it runs.
		while (!Directory.Exists(Path.Combine(src.FullName, "src")))
			src = src.Parent;
		// Each literal key passed to getString in the sources is collected once. Each key needs
		// text in every ELanguage; keys built at run time are not seen.
		var keys = Directory.GetFiles(Path.Combine(src.FullName, "src"), "*.cs", SearchOption.AllDirectories)
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), "getString\\(\"(\\w+)\"\\)").Cast<Match>())
			.Select(m => m.Groups[1].Value).Distinct().ToList();
		Assert.Contains("_download_error_message", keys);
		foreach (var key in keys)
			foreach (ELanguage lang in Enum.GetValues(typeof(ELanguage)))
				Assert.False(string.IsNullOrEmpty(CMultiLangMgr.getStringWithLang(key, lang)), key + " has no " + lang + " text");

		// The localized components read the language from CGlobalMgr's save settings, which start
		// in English.
		new GameObject("CGlobalMgr").AddComponent<CGlobalMgr>();
		var root = new GameObject("root");
		var text = Child<TextMesh>(root, "text");
		var textLang = text.gameObject.AddComponent<CMultiLang_TextMesh>();
		textLang.sp = text;
		textLang.ID = "_mess_download_complete";
		Sprite en = NewSprite(), jp = NewSprite();
		var sprite = Child<SpriteRenderer>(root, "sprite");
		var spriteLang = sprite.gameObject.AddComponent<CMultiLang_Sprite>();
		spriteLang.sp = sprite;
		spriteLang.langSp = new[] { new CMultiLang_Sprite.LangSprite { lang = ELanguage.en, sp = en }, new CMultiLang_Sprite.LangSprite { lang = ELanguage.jp, sp = jp } };
		var button = Button(root, "button");
		var buttonLang = button.gameObject.AddComponent<CMultiLang_Button>();
		buttonLang.btn = button;
		buttonLang.langBtn = new[] { new CMultiLang_Button.LangBtn { lang = ELanguage.en, spUp = en, spDown = en }, new CMultiLang_Button.LangBtn { lang = ELanguage.jp, spUp = jp, spDown = jp } };
		// The object is only for Japanese, so it is switched off while the language is English.
		var jpOnly = new GameObject("jpOnly");
		var objLang = root.AddComponent<CMultiLangObj>();
		objLang.lang = ELanguage.jp;
		objLang.gameObj = jpOnly;
		EngineHost.Frame();
		Assert.Equal(CMultiLangMgr.getStringWithLang("_mess_download_complete", ELanguage.en), text.text);
		Assert.Same(en, sprite.sprite);
		Assert.Same(en, button.sp.sprite);
		Assert.False(jpOnly.activeSelf);

		CGlobalMgr.SaveMgr.saveData.Setting.Language = ELanguage.jp;
		// ResetLanguage is broadcast through the tree so each localized component picks the
		// Japanese text, sprite and button art.
		root.BroadcastMessage("ResetLanguage");
		Assert.Equal(CMultiLangMgr.getStringWithLang("_mess_download_complete", ELanguage.jp), text.text);
		Assert.Same(jp, sprite.sprite);
		Assert.Same(jp, button.sp.sprite);
		CGlobalMgr.SaveMgr.saveData.Setting.Language = ELanguage.zh_tw;
		text.gameObject.SetActive(false);
		// A language change with no broadcast still reaches the text when it is re-enabled.
		text.gameObject.SetActive(true);
		Assert.Equal(CMultiLangMgr.getStringWithLang("_mess_download_complete", ELanguage.zh_tw), text.text);
	}

	[Fact]
	public void AShortPressIsAClickAndALongOneAHold()
	{
		var go = new GameObject("player");
		go.AddComponent<BoxCollider2D>();
		var press = go.AddComponent<ClickHold>();
		int clickEvents = 0, holdEvents = 0;
		press.onClickEvent += () => clickEvents++;
		press.onHoldEvent += () => holdEvents++;
		EngineHost.Frame();
		// A tap fires only the click, and the click event once.
		EngineHost.Tap(go);
		Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { press.clicks, press.holdStarts, press.holding, press.holdEnds });
		Assert.Equal(1, clickEvents);

		// A half-second hold fires hold start and hold end once each, and holding on many frames,
		// with one hold event per holding frame and no extra click.
		EngineHost.Hold(go, 0.5f);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { press.clicks, press.holdStarts, press.holdEnds });
		Assert.True(press.holding > 10);
		Assert.Equal(press.holding, holdEvents);

		// A short press that moves 50 units is not counted as a click.
		EngineHost.Hold(go, 0.1f, new Vector3(50, 0, 0));
		Assert.Equal(1, press.clicks);
	}

	[Fact]
	public void CountersReachTheirValue()
	{
		var digits = Enumerable.Range(0, 10).Select(i => NewSprite()).ToArray();
		// The root stays inactive until the counter's fields are set, so it starts with them in
		// place.
		var root = Go("bits", null, false);
		var view = Child<CNumberView>(root, "numbers");
		Set(view, "numberSprite", digits);
		view.digits = new[] { Child<SpriteRenderer>(view.gameObject, "d0"), Child<SpriteRenderer>(view.gameObject, "d1"), Child<SpriteRenderer>(view.gameObject, "d2"), Child<SpriteRenderer>(view.gameObject, "d3") };
		var icon = Child<Transform>(root, "icon");
		var count = root.AddComponent<CBitCount>();
		Set(count, "numbers", view);
		Set(count, "bitsSp", icon);
		count.number = 40;
		root.SetActive(true);
		EngineHost.Frame();
		// The first frame shows the start value at once.
		Assert.Equal("40", view.number);

		count.number = 250;
		EngineHost.Run(0.2f);
		// While counting toward 250, the bit icon is scaled up and a sound manager object is
		// created.
		Assert.True(icon.localScale.x > 1f);
		Assert.NotNull(GameObject.Find("CSFX_Mgr"));
		EngineHost.Run(3f);
		Assert.Equal("250", view.number);
		// Digits fill from the lowest: for 250, d0 shows 0, d1 shows 5, d2 shows 2, and the unused
		// d3 is hidden. The icon settles back to scale 1.
		Assert.Equal(new[] { digits[0], digits[5], digits[2] }, view.digits.Take(3).Select(d => d.sprite));
		Assert.Equal(new[] { true, true, true, false }, view.digits.Select(d => d.gameObject.activeSelf));
		Assert.Equal(1f, icon.localScale.x, 2);

		var roll = root.AddComponent<CNumberViewRoll>();
		roll.number = view;
		roll.To = 100;
		roll.format = "{0:000}";
		// At t = 0.555 toward 100 the view shows 055 in the three-digit format.
		roll.t = 0.555f;
		EngineHost.Frame();
		Assert.Equal("055", view.number);
	}

	[Fact]
	public void AColourIsPushedToEveryFollower()
	{
		var go = new GameObject("panel");
		var sprites = go.AddComponent<CSpriteColorAssignation>();
		sprites.Followers = new[] { Child<SpriteRenderer>(go, "a"), Child<SpriteRenderer>(go, "b") };
		var images = go.AddComponent<CImageColorAssignation>();
		images.Followers = new[] { Child<Image>(go, "c"), Child<Image>(go, "d") };
		// AlphaOnly keeps each image's own RGB and takes only the alpha. The default white and the
		// blue each become half transparent, while the sprites take the full red.
		images.AlphaOnly = true;
		images.Followers[1].color = new Color(0, 0, 1, 1);
		sprites.colorTo = images.colorTo = new Color(1, 0, 0, 0.5f);
		EngineHost.Frame();
		Assert.All(sprites.Followers, f => Assert.Equal(new Color(1, 0, 0, 0.5f), f.color));
		Assert.Equal(new Color(1, 1, 1, 0.5f), images.Followers[0].color);
		Assert.Equal(new Color(0, 0, 1, 0.5f), images.Followers[1].color);
	}

	[Fact]
	public void OnlyThisPlatformsObjectsAreKept()
	{
		var go = new GameObject("root");
		// The root stays inactive while the arrays are filled, so the components see them when it
		// is activated.
		go.SetActive(false);
		GameObject gpg = new GameObject("gpg"), ios = new GameObject("ios");
		gpg.SetActive(false);
		var objects = go.AddComponent<CPlatfromObject>();
		objects.platfromObj = new[]
		{
			new CPlatfromObject.PlatfromObj { platfrom = CPlatfromObject.Platfrom.GPG, obj = gpg },
			new CPlatfromObject.PlatfromObj { platfrom = CPlatfromObject.Platfrom.IOS, obj = ios },
		};
		var position = go.AddComponent<CPlatfromObjectPosition>();
		position.platfromObj = new[]
		{
			new CPlatfromObjectPosition.PlatfromObj { platfrom = CPlatfromObjectPosition.Platfrom.IOS, posX = 5 },
			new CPlatfromObjectPosition.PlatfromObj { platfrom = CPlatfromObjectPosition.Platfrom.GPG, posX = 12 },
		};
		go.SetActive(true);
		EngineHost.Frame();
		// The expected results are those of the GPG platform: its object is activated, the IOS one
		// is destroyed, and the GPG x position 12 is used. Both components then remove themselves.
		Assert.True(gpg.activeSelf);
		Assert.True(ios == null);
		Assert.Equal(12f, go.transform.localPosition.x);
		Assert.True(objects == null && position == null);
	}

	[Fact]
	public void APoseDrawnAtATimeCrossesTheMarksInTheDirectionGiven()
	{
		var anim = new GameObject("panel").AddComponent<Timeline>();
		anim.length = 1f;
		// Drawing at time 1 going forward crosses the middle mark as over.
		anim.AnimateAt(1f, 1f);
		Assert.Equal(new[] { 1, 0 }, new[] { anim.overs, anim.unders });
		anim.animateSpeed = 1f;
		// Drawing at time 0 going backward crosses it as under. The animation's own speed is 1
		// again afterwards, so the given direction only applies to that draw.
		anim.AnimateAt(0f, -1f);
		Assert.Equal(new[] { 1, 1 }, new[] { anim.overs, anim.unders });
		Assert.Equal(1f, anim.animateSpeed);
	}

	[Fact]
	public void TheDownloadRingKeepsOneMeshAsItEasesToThePercent()
	{
		var root = Go("typeDownload");
		var icon = root.AddComponent<CFP_Cover_Icon_Download>();
		icon.download = Go("download", root);
		icon.downloading = Go("downloading", root);
		icon.percentText = Child<TextMesh>(icon.downloading, "percent");
		var bar = Go("bar", icon.downloading);
		var filter = bar.AddComponent<MeshFilter>();
		bar.AddComponent<MeshRenderer>();
		icon.downloaderBar = bar.AddComponent<CGeo2D_Cricle>();
		// The first argument false shows the downloading view, easing toward 50 percent.
		icon.SetView(false, 50);
		var meshes = new List<Mesh>();
		for (int i = 0; i < 30; i++)
		{
			EngineHost.Frame();
			if (!meshes.Contains(filter.sharedMesh)) meshes.Add(filter.sharedMesh);
		}
		// After 30 frames the ring is still easing, at 49 percent.
		Assert.Equal("49%", icon.percentText.text);
		Assert.True(meshes.Count > 10);
		// A new mesh is made on many frames; each earlier one must be destroyed, so only the
		// current mesh is alive.
		Assert.All(meshes.Take(meshes.Count - 1), m => Assert.True(m == null));
		Assert.Equal(2 * (4 + 1), filter.sharedMesh.vertices.Length);
	}

	[Fact]
	public void AVerticalLineIsDrawnAsWideAsAFlatOne()
	{
		var go = Go("scoreGraph");
		var filter = go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		var line = go.AddComponent<C4LineRenderer>();
		line.pointDatas = new[] { 0f, 100f, 200f }.Select(y => new C4LineRenderer.PointData { localPos = new Vector2(0, y), width = 10 }).ToArray();
		line.Init();
		var v = filter.sharedMesh.vertices;
		for (int i = 0; i < 3; i++)
		{
			// For each point of the vertical line, its two vertices sit at the same height, 8
			// units apart sideways.
			Assert.Equal(8f, v[2 * i].x - v[2 * i + 1].x, 3);
			Assert.Equal(v[2 * i].y, v[2 * i + 1].y, 3);
		}
	}

	[Fact]
	public void ThePauseBlurReleasesEachTextureOnceAndAnUnusedOneLeavesItsCameraAlone()
	{
		var cam = Go("bgaCam").AddComponent<Camera>();
		var blur = cam.gameObject.AddComponent<C4CameraPauseCacheBlur>();
		EngineHost.Frame();
		// Turning the blur on for half a second reaches the finished state, and the camera's
		// culling mask becomes 0, so it renders no layers.
		blur.SetBlurCacheEnable(true);
		EngineHost.Run(0.5f);
		Assert.Equal(C4CameraPauseCacheBlur.State.BlurFinBlit, blur.ProcessState);
		Assert.Equal(0, cam.cullingMask);
		blur.SetBlurCacheEnable(false);
		// Turning it off restores the mask to all layers. No log line may start with Error, which
		// covers releasing the blur textures.
		EngineHost.Run(1.5f);
		Assert.Equal(C4CameraPauseCacheBlur.State.Disable, blur.ProcessState);
		Assert.Equal(-1, cam.cullingMask);
		Assert.DoesNotContain(EngineHost.Logs, l => l.StartsWith("Error"));

		var ui = Go("uiCam").AddComponent<Camera>();
		ui.clearFlags = CameraClearFlags.Depth;
		// A blur component destroyed before its first frame must leave the camera's mask and clear
		// flags as they were.
		UnityEngine.Object.Destroy(ui.gameObject.AddComponent<C4CameraPauseCacheBlur>());
		EngineHost.Frame();
		Assert.Equal(-1, ui.cullingMask);
		Assert.Equal(CameraClearFlags.Depth, ui.clearFlags);
	}

	[Fact]
	public void AddSortedKeepsTheListInOrder()
	{
		var list = new List<int>();
		foreach (var i in new[] { 5, 1, 9, 3, 3, 7, 0 })
			list.AddSorted(i);
		// Duplicates are kept next to each other, and inserting at the front and the end works.
		Assert.Equal(new[] { 0, 1, 3, 3, 5, 7, 9 }, list);
	}

	[Fact]
	public void ZipIsGzipThatUnzipReadsBack()
	{
		string text = "{\"maps\":[{\"mapID\":\"_map_morning_N\"}],\"name\":\"曲名 ✓\"}";
		byte[] zipped = text.Zip();
		// Non-ASCII text round-trips, and a standard GZipStream read as UTF-8 gives the same text.
		Assert.Equal(text, zipped.Unzip());
		using (var reader = new StreamReader(new GZipStream(new MemoryStream(zipped), CompressionMode.Decompress), Encoding.UTF8))
			Assert.Equal(text, reader.ReadToEnd());
	}
}
