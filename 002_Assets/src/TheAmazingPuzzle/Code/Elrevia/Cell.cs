/*
 * A grid cell that starts empty, disabled and not clickable, and reacts to action events addressed
 * to its own ID. A match disables it and may float a text label above it. A reset returns it to
 * the empty value, and a solution action floats the match value only on the solution's last cell.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A cell in the game matrix
/// </summary>
public class Cell : DisplayElement
{
    public static readonly string MATCH = "MATCH";
    public static readonly string RESET = "RESET";
    /// <summary>
    /// Set from the solution init event name each time any Cell wakes, so it is shared by all
    /// cells.
    /// </summary>
    public static string SOLUTION_ACTION;

    #region Variables
    private bool mClickable;
    private int mValue;
    private bool mEnable;
    #endregion

    #region C# Properties
    public bool Clickable
    {
        get { return this.mClickable; }
        set { this.mClickable = value; }
    }

    public virtual int Value
    {
        get { return this.mValue; }
        set { this.mValue = value; }
    }

    public virtual bool Enable
    {
        get { return this.mEnable; }
        set { this.mEnable = value; }
    }
    #endregion

    #region Methods
    protected override void Awake()
    {
        base.Awake();

        Cell.SOLUTION_ACTION = TEventAttribute.GetName(SolutionEventTypes.INIT);
    }

    /// <summary>
    /// Each Cell starts empty, disabled and not clickable; the listener is only added later in
    /// LoadConfig.
    /// </summary>
    protected virtual void Start()
    {
        this.Clickable = false;
        this.Value = GameMatrix.EMPTY_VALUE;
        this.Enable = false;
    }


    public override IEnumerator LoadConfig(XmlNode node)
    {
        yield return AssetLoader.Instance.StartCoroutine(base.LoadConfig(node));

        // The listener is registered only after base configuration finishes, filtered by this
        // cell's ID.
        this.AddEventListener(ActionEventTypes.INVOKE, this.OnInvokeAction, this.ID);
    }

    public virtual Rect CalculateTouchBound()
    {
        return new Rect();
    }

    protected override bool SetDisplayElementProperty(string key, object value)
    {
        if (key.Equals("clickable") == true)
        {
            this.Clickable = (bool)value;
            return true;
        }

        return false;
    }

    private void OnInvokeAction(TEvent e)
    {
        ActionEvent action = e as ActionEvent;
        // Action names are compared by string value; an unknown action does nothing.
        if (action.Action == Cell.MATCH)
        {
            this.Clickable = false;
            this.Enable = false;
            if (action.ActionArgs != null)
            {
                Dictionary<string, object> args = action.ActionArgs as Dictionary<string, object>;
                string value = args["value"] as string;
                Color color = (args.ContainsKey("color") == true) ? (Color)args["color"] : Color.white;
                // The label rises by an eighth of the screen height over one second; on a 768
                // pixel screen that is 96 pixels.
                this.DispatchEvent(new FloatingTextEvent(value, color, this.Transform.position, 1.0f, new Vector3(0, Screen.height / 8, 0)));
            }
        }
        else if (action.Action == Cell.RESET)
        {
            this.Clickable = false;
            this.Value = GameMatrix.EMPTY_VALUE;
            this.Enable = false;
        }
        else if (action.Action == Cell.SOLUTION_ACTION )
        {
            if (action.ActionArgs != null)
            {
                Dictionary<string, object> args = action.ActionArgs as Dictionary<string, object>;
                int index = (int)args["index"];
                MatchSolution match = args["solution"] as MatchSolution;
                // Only the cell at the last index of the match shows the total, so a solution
                // shows its value once.
                if ((match != null) && (index == match.Match.Count - 1))
                {
                    // Appending an empty string turns the value into text.
                    string value = match.Value + string.Empty;
                    Color color = (args.ContainsKey("color") == true) ? (Color)args["color"] : Color.white;
                    this.DispatchEvent(new FloatingTextEvent(value, color, this.Transform.position, 1.0f, new Vector3(0, Screen.height / 8, 0)));
                }
            }
        }
    }
    #endregion
}
