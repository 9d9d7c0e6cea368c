/*
 * Per-cell highlight used by Super Joker vision. Attach binds the action to a matrix cell and
 * remembers the cell's current text colour. Invoke either applies the configured text and glow
 * colours or restores the remembered text colour. The action owns no game object and no sprites,
 * so SetSpriteManager only waits a frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighlightAction : IActionElement, ISpriteManaged
{
	#region -- Members --
	private MatrixCell mTarget;
	private Color mPreviousColor;
	private Color mTextColor;
	private Color mGlowColor;
	#endregion

    public HighlightAction(Color textColor, Color glowColor)
    {
        Target = null;
		PreviousColor = Color.black;
		TextColor = textColor;
		GlowColor = glowColor;
    }

    #region -- Properties --
	private MatrixCell Target {
		get { return mTarget; }
		set { mTarget = value; }
	}
	private Color PreviousColor
	{
		get { return mPreviousColor; }
		set { mPreviousColor = value; }
	}
	private Color TextColor {
		get { return mTextColor; }
		set { mTextColor = value; }
	}
	private Color GlowColor {
		get { return mGlowColor; }
		set { mGlowColor = value; }
	}
	#endregion
		
    #region -- IGameActionElement Implementation --
	// IActionElement, ISpriteManaged
	public GameObject OwningGameObject
	{
		get { return null; }
	}
	public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
	{
		yield return new WaitForEndOfFrame();
	}
	public void Attach(IDisplayElement ide)
	{
		Target = ide as MatrixCell;
		// The element must be a MatrixCell, because Target is read here. The colour is recorded
		// once, so any later colour change on the cell is replaced on restore.
		PreviousColor = Target.TextColor;

	}
	public void Remove(IDisplayElement ide)
	{
	}
	public void Invoke()
	{
		Invoke(null);
	}
	public void Invoke(object args)
	{
		// Only a boxed true highlights the cell. Null or false restore the recorded text colour,
		// still with the glow colour, and pass false.
		if (args != null && (bool)args)
			Target.Configure(TextColor, GlowColor, true);
		else
			Target.Configure(PreviousColor, GlowColor, false);
	}
	#endregion

}
