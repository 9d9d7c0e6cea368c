using System.Collections.Generic;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

// The 2D layer the screens are built from: sprites, texts and sprite buttons.
public class DisplayTests
{
	[Fact]
	public void ASprite2DButtonClicksOnlyInsideItsSpriteAndWhileInteractive()
	{
		Simulation.Reset(Harness.NewDataDir(), Harness.NewDataDir());
		GameObject go = (GameObject)Object.Instantiate(Harness.Prefab(
			"<GameObject name=\"B\"><Component type=\"Sprite2DButton\"/><Component type=\"Sprite2D\"><width>100</width><height>40</height></Component></GameObject>"));
		Sprite2DButton button = go.GetComponent<Sprite2DButton>();
		List<string> heard = new List<string>();
		button.AddEventListener(ButtonEventTypes.CLICK, e => heard.Add("click"));

		// centred on screen: 190..290 x 380..420 from the top left
		BootScene.Tap(240, 400);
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
		Assert.Equal(2, heard.Count);
	}
}
