/*
 * Loads prefabs from gameplay.unity3d, instantiates them, feeds them XML config and layout, then
 * checks positions, sizes, visibility, sprite managers and taps. Phone copies the bundles into a
 * fresh data folder under AssetBundles/medium, resets the simulation on it and adds a camera. Load
 * and each LoadConfig or LoadLayout are coroutines that Run drives for one simulated second. Send
 * dispatches globally and runs one frame. The sound and button tests reset without bundles; the
 * button is built from an XML prefab.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ElreviaPlayer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The 2D layer the screens are built from: sprites, texts and sprite buttons.
public class DisplayTests
{
	// A phone holding the game's own bundles, as the launcher leaves them, and the scene's camera.
	private static void Phone()
	{
		string data = Harness.NewDataDir();
		string bundles = Path.Combine(data, "AssetBundles", "medium");
		Directory.CreateDirectory(bundles);
		foreach (string f in Directory.GetFiles(Harness.BundlesDir()))
		{
			File.Copy(f, Path.Combine(bundles, Path.GetFileName(f)));
		}
		Simulation.Reset(data, Harness.NewDataDir());
		// MainCamera is the tag Unity's Camera.main looks up.
		new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
	}

	/// <summary>
	/// One simulated second is all a routine gets; anything slower is unfinished when the caller
	/// asserts.
	/// </summary>
	private static void Run(IEnumerator routine)
	{
		AssetLoader.Instance.StartCoroutine(routine);
		Simulation.Run(1.0f);
	}

	/// <summary>
	/// DoLoadAsset fills evt.Asset; the instantiated copy is returned as T, or null if the prefab
	/// lacks that component.
	/// </summary>
	private static T Load<T>(string asset) where T : Component
	{
		AssetLoadEvent evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, "gameplay.unity3d", asset);
		Run(AssetLoader.Instance.DoLoadAsset(evt));
		return ((GameObject)Object.Instantiate(evt.Asset)).GetComponent<T>();
	}

	/// <summary>
	/// The frame after the dispatch lets anything handled on update happen before the next
	/// assertion.
	/// </summary>
	private static void Send(TEvent e)
	{
		Harness.Dispatch(e);
		Simulation.Step();
	}

	private static XmlElement Xml(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		return doc.DocumentElement;
	}

	[Fact]
	public void TheCardAndTheReelsTakeTheRowsAndTheSizeTheyAreGiven()
	{
		Phone();
		DisplayMatrix matrix = Load<DisplayMatrix>("DisplayMatrix");
		Run(matrix.LoadConfig(Xml("<element id=\"matrix\"><param name=\"rows\" value=\"3\"/><cell bundle=\"gameplay.unity3d\" asset=\"MatrixCell\"/></element>")));
		Run(matrix.LoadLayout(Xml("<element id=\"matrix\"><cellspacer><IDisplayObject2D bundle=\"gameplay.unity3d\" asset=\"CellSpacer\"/></cellspacer></element>")));
		// Cell is indexed by column, then row, so three entries in column 4 show the rows
		// parameter reached the fifth column.
		Assert.Equal(3, matrix.Cell[4].Length);

		// three cells of 76 and 4 of padding under each: the card spans -120..120
		matrix.Height = 240;
		// Each row takes 80 from -120 upward: padding -120..-116, then a cell -116..-40 centred at
		// -78; each next row is 80 higher, giving 2 and 82.
		Assert.Equal(new float[] { -78, 2, 82 }, new[] { matrix.Cell[1][0].Y, matrix.Cell[1][1].Y, matrix.Cell[1][2].Y });
		Sprite2D spacer = matrix.transform.Find("eSpacer.1.1").GetComponent<Sprite2D>();
		// -38 is the middle of the padding strip -40..-36 just above row 0.
		Assert.Equal(new float[] { -38, 81 }, new[] { spacer.Y, spacer.Height });

		ReelBar reels = Load<ReelBar>("ReelBar");
		Run(reels.LoadConfig(Xml("<element id=\"reelbar\"><param name=\"cols\" value=\"5\"/><reel bundle=\"gameplay.unity3d\" asset=\"ReelCell\"/></element>")));
		Run(reels.LoadLayout(Xml("<element id=\"reelbar\"><reelspacer><IDisplayObject2D bundle=\"gameplay.unity3d\" asset=\"ReelSpacer\"/></reelspacer></element>")));
		reels.Width = 400;
		Assert.Equal(400, reels.Width);
	}

	[Fact]
	public void ACardCellHandsEachSpriteToTheManagerOfItsOwnTag()
	{
		Phone();
		MatrixCell cell = Load<MatrixCell>("MatrixCell");
		SpriteManager cells = new GameObject("cells").AddComponent<SpriteManager>();
		SpriteManager effects = new GameObject("effects").AddComponent<SpriteManager>();
		string[] parts = { "disable", "star", "glimmer" };
		foreach (string part in parts)
		{
			// Tagged before SetSpriteManager runs, so the "Effects" key, not
			// "ComponentsSpriteManager", must be picked for these parts.
			cell.transform.Find(part).tag = "Effects";
		}
		Run(cell.SetSpriteManager(new Dictionary<string, SpriteManager> { { "ComponentsSpriteManager", cells }, { "Effects", effects } }));
		foreach (string part in parts)
		{
			Assert.Same(effects, cell.transform.Find(part).GetComponent<Sprite2D>().manager);
		}
	}

	[Fact]
	public void TheSpinBuyOfferShowsTheIncludedButtonsOnlyWhereverTheyWereAdded()
	{
		Phone();
		ElreviaGameCore game = new GameObject("game").AddComponent<ElreviaGameCore>();
		SpinBuyDialog dialog = Load<SpinBuyDialog>("SpinBuyDialog");
		// Must match the element name in the ActionEvents below, which address the dialog by it.
		dialog.ID = "spinbuy";
		Run(dialog.LoadConfig(Xml("<element id=\"spinbuy\"/>")));
		// a button asked for a place past the dialog's two (CASH OUT, BUY A SPIN)
		Send(new ActionEvent(ActionEventTypes.INVOKE, "spinbuy", "ADD_BUTTON", new Dictionary<string, object> {
			{ "name", "FREE_SPIN" }, { "text", "FREE SPIN" }, { "index", 3 }, { "onShow", null }, { "onClick", (EventListenerCallback)(e => { }) } }));
		// ADD_BUTTON makes a child named by the "name" entry.
		SpinBuyButton free = dialog.transform.Find("FREE_SPIN").GetComponent<SpinBuyButton>();
		Send(new ElreviaEvent(ElreviaEventTypes.BUY_OFFER, -1, -1, game));
		dialog.MakeVisibleAndPlaySound();
		Assert.True(free.Visible);

		// After hiding, a later BUY_OFFER must not show the button again.
		Send(new ActionEvent(ActionEventTypes.INVOKE, "spinbuy", "HIDE_BUTTON", "FREE_SPIN"));
		Assert.False(free.Visible);
		Send(new ElreviaEvent(ElreviaEventTypes.BUY_OFFER, -1, -1, game));
		Assert.False(free.Visible);
	}

	[Fact]
	public void AFloatingTextLongerThanItsSpritesShowsWhatTheyHold()
	{
		Phone();
		FloatingText text = Load<FloatingText>("FloatingText");
		// Two digit sprites for the four-character text "12 3".
		text.Init(null, 2);
		text.SetText("12 3", Color.white);
		Simulation.Step();
		// The two sprites are centred on x = 0, 16 apart.
		Assert.Equal(new float[] { -8, 8 }, new[] { text.transform.Find("digit.0").GetComponent<Sprite2D>().X, text.transform.Find("digit.1").GetComponent<Sprite2D>().X });
	}

	[Fact]
	public void AnElementInsideAnotherIsMadeOnceByItsOwnContainer()
	{
		Phone();
		SpinBuyDialog root = Load<SpinBuyDialog>("SpinBuyDialog");
		Run(root.LoadConfig(Xml("<element><element bundle=\"gameplay.unity3d\" asset=\"SpinBuyDialog\" id=\"outer\">" +
			"<element bundle=\"gameplay.unity3d\" asset=\"SpinBuyDialog\" id=\"inner\"/></element></element>")));
		// Simulation.GameObjects holds every object, so one "inner" shows neither the root nor
		// outer built it twice.
		Assert.Single(Simulation.GameObjects, go => go.name == "inner");
		Assert.Equal(root.transform, root.transform.Find("outer/inner").parent.parent);
	}

	[Fact]
	public void TheClocksTouchBoundsFollowItsSize()
	{
		Phone();
		Timer timer = Load<Timer>("Timer");
		timer.Width = 120;
		timer.Height = 60;
		// On the 480 by 800 screen, centred at 240,400 from the top left: x = (480 - 120) / 2 =
		// 180, y = (800 - 60) / 2 = 370.
		Assert.Equal(new Rect(180, 370, 120, 60), timer.TouchBounds);
	}

	[Fact]
	public void TheSoundVolumeReachesTheSoundsLoadedBeforeAndAfterIt()
	{
		Simulation.Reset(Harness.NewDataDir(), Harness.NewDataDir());
		SoundManager sounds = new GameObject("sounds").AddComponent<SoundManager>();
		GameObject source = new GameObject("source");
		source.AddComponent<AudioSource>();
		// BEFORE is loaded before the volume is set and AFTER after it; 0.5 is exact as both
		// double and float.
		Send(new SoundEvent("BEFORE", source));
		Send(new SoundEvent(SoundEventTypes.VOLUME, null, null, 0.5));
		Send(new SoundEvent("AFTER", source));
		Assert.Equal(new[] { 0.5f, 0.5f }, new[] { sounds.transform.Find("BEFORE").GetComponent<AudioSource>().volume, sounds.transform.Find("AFTER").GetComponent<AudioSource>().volume });
	}

	[Fact]
	public void ASprite2DButtonClicksOnlyInsideItsSpriteAndWhileInteractive()
	{
		Simulation.Reset(Harness.NewDataDir(), Harness.NewDataDir());
		GameObject go = (GameObject)Object.Instantiate(Harness.Prefab(
			"<GameObject name=\"B\"><Component type=\"Sprite2DButton\"/><Component type=\"Sprite2D\"><width>100</width><height>40</height></Component></GameObject>"));
		Sprite2DButton button = go.GetComponent<Sprite2DButton>();
		List<string> heard = new List<string>();
		button.AddEventListener(ButtonEventTypes.ACTIVATED, e => heard.Add("click"));

		// centred on screen: 190..290 x 380..420 from the top left
		BootScene.Tap(240, 400);
		// 430 is below the button's bottom edge at 420, so only the first tap is heard.
		BootScene.Tap(240, 430);
		Assert.Equal(new[] { "click" }, heard);

		// the bounds follow the sprite's place and size
		button.X = -140;
		button.Width = 60;
		BootScene.Tap(240, 400);
		BootScene.Tap(100, 400);
		Assert.Equal(new[] { "click", "click" }, heard);
		Assert.Equal(1, button.Sprite.PlayingAnim);

		button.InteractiveEnabled = false;
		BootScene.Tap(100, 400);
		// With interaction off, the tap at 100 adds nothing and the count stays at 2.
		Assert.Equal(2, heard.Count);
	}
}
