using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Shows a number of up to two digits with digit sprites (digits[0] the tens, digits[1] the units); each digit sprite
// plays the animation of its digit.
public class NumberDisplay : MonoBehaviour, ISpriteManaged
{
	public Sprite2D[] digits;

	private int mValue;
	private bool mVisible = true;

	public int Value
	{
		get { return mValue; }
		set { mValue = value; Refresh(); }
	}

	public virtual bool Visible
	{
		get { return mVisible; }
		set { mVisible = value; Refresh(); }
	}

	protected virtual void Refresh()
	{
		ShowDigits(digits, Value, Visible);
	}

	protected static void ShowDigits(Sprite2D[] sprites, int value, bool visible)
	{
		sprites[0].PlayAnim((value / 10) % 10);
		sprites[1].PlayAnim(value % 10);
		sprites[0].Visible = visible && value >= 10;
		sprites[1].Visible = visible;
	}

	public virtual IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
	{
		AddSprites(digits, managers);
		yield return null;
	}

	protected static void AddSprites(Sprite2D[] sprites, Dictionary<string, SpriteManager> managers)
	{
		foreach (Sprite2D sprite in sprites)
		{
			if (managers.ContainsKey(sprite.tag))
			{
				managers[sprite.tag].AddSprite(sprite);
			}
		}
	}
}
