/*
 * Shows a floating score text once. Attaching it to a display element dispatches a yellow
 * FloatingTextEvent at that element's position and immediately removes the action again, so
 * nothing stays attached. Its Invoke and Remove do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class PatternScorePopupAction : EventDispatcher, IActionElement, ISpriteManaged
{
    /// <summary>
    /// Slot name used both by PatternsPlugin when it attaches this action and by the action when it
    /// removes itself.
    /// </summary>
    public static readonly string ACTION = "PatternScorePopupAction.ACTION";

    private string mPoints;
    public PatternScorePopupAction(string points)
    {
        Points = points;
    }

    #region Points
    private string Points
    {
        get { return mPoints; }
        set { mPoints = value; }
    }
    #endregion

    #region Owning GO

    public GameObject OwningGameObject
    {
        get { return null; }
    }

    #endregion

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        yield return new WaitForEndOfFrame();
    }

    #region IActionElement
    /// <summary>
    /// ide must be a DisplayElement, since its Transform is read through a cast.
    /// </summary>
    public void Attach(IDisplayElement ide)
    {
        // Get transform
        Transform t = (ide as DisplayElement).Transform;

        if (t != null)
        {
            string finalString = Points + string.Empty;

            // The offset is an eighth of the screen height in whole pixels, e.g. 1080 gives 135.
            DispatchEvent(
                new FloatingTextEvent(finalString, UnityEngine.Color.yellow, t.position, 1f, new Vector3(0, Screen.height/8, 0))
            );

            // Removed only when a transform was found; otherwise it stays attached.
            ide.RemoveAction(ACTION, this);
        }
    }

    public void Remove(IDisplayElement ide)
    {
        
    }

    public void Invoke()
    {
        
    }

    public void Invoke(object args)
    {
        
    }
    #endregion
}
