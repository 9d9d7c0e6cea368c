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

	[Fact]
	public void Sprite2DAndText2DLayOutFromTheirPlaceAndSize()
	{
		Simulation.Reset(Harness.NewDataDir(), Harness.NewDataDir());
		GameObject go = (GameObject)Object.Instantiate(Harness.Prefab(
			"<GameObject name=\"S\"><Component type=\"Sprite2D\"><width>200</width><height>100</height><offset>0,-50,0</offset></Component>" +
			"<GameObject name=\"T\" localScale=\"0.5,0.5,1\"><Component type=\"Text2D\"/><Component type=\"TextMesh\"><fontSize>20</fontSize></Component></GameObject></GameObject>"));
		Sprite2D sprite = go.GetComponent<Sprite2D>();
		sprite.X = 10;
		sprite.Y = 300;
		sprite.Layout(300, 120);
		Assert.Equal(new Vector3(10, 300, 0), go.transform.position);
		Assert.Equal(300, sprite.Width);
		Assert.Equal(new Vector2(150, -110), sprite.BottomRight);
		sprite.Visible = false;
		Assert.False(sprite.IsDrawn);
		sprite.Visible = true;
		Assert.True(sprite.IsDrawn);

		Text2D text = go.transform.Find("T").GetComponent<Text2D>();
		text.Label = "ABCD\nAB";
		text.Y = -20;
		Assert.Equal(20, text.Width);
		Assert.Equal(20, text.Height);
		Assert.Equal(280, text.Transform.position.y);
		text.Visible = false;
		Assert.False(text.Text.renderer.enabled);
	}
}
