/*
 * Refreshes the base digits first, then draws the same value on the shadow digits, shown only
 * while the display is Visible and ShadowEnabled. Any change to Value, Visible or ShadowEnabled
 * therefore updates both sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// A NumberDisplay with a shadow copy of its digits behind it, in its own colour, that can be turned off.
public class ShadowNumberDisplay : NumberDisplay
{
	public Sprite2D[] shadowDigits;

	private Color mColor = Color.white;
	private Color mShadowColor = Color.black;
	/// <summary>
	/// False by default, so the shadow stays hidden until ShadowEnabled is set.
	/// </summary>
	private bool mShadowEnabled;

	public Color Color
	{
		get { return mColor; }
		set
		{
			mColor = value;
			// Tints the sprites at once; Refresh does not reapply the stored colour.
			foreach (Sprite2D digit in digits) digit.SetColor(value);
		}
	}

	public Color ShadowColor
	{
		get { return mShadowColor; }
		set
		{
			mShadowColor = value;
			foreach (Sprite2D digit in shadowDigits) digit.SetColor(value);
		}
	}

	public bool ShadowEnabled
	{
		get { return mShadowEnabled; }
		set { mShadowEnabled = value; Refresh(); }
	}

	protected override void Refresh()
	{
		base.Refresh();
		ShowDigits(shadowDigits, Value, Visible && ShadowEnabled);
	}

	public override IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
	{
		// The shadow sprites join their managers before the base adds the main digits.
		AddSprites(shadowDigits, managers);
		yield return StartCoroutine(base.SetSpriteManager(managers));
	}
}
