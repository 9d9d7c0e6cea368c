/*
 * Spawn request for one floating text, carrying its text, colour, start position, lifetime and
 * per-second motion. It is always built as a SPAWN event, and every property is set only through
 * the constructor. Clone copies all five values into a new event.
 */
using UnityEngine;

public class FloatingTextEvent : StateEvent {
    public FloatingTextEvent(string text, Color color, Vector3 position, float ttl, Vector3 rate) :
        base(FloatingTextEventTypes.SPAWN) {
		Text = text;
        Color = color;
        Position = position;
        Ttl = ttl;
        Rate = rate;
	}
	
	#region Properties
	public FloatingTextEventTypes FloatingTextEventType {
        get;
        private set;
    }

    public string Text {
        get;
        private set;
    }
    
    public Color Color {
        get;
        private set;
    }
    
    public Vector3 Position
    {
        get;
        private set;
    }
    
    public float Ttl
    {
        get;
        private set;
    }
    
    /// <summary>
    /// The manager multiplies Rate by Ttl to get the total distance moved, so Rate is in units per
    /// second.
    /// </summary>
    public Vector3 Rate
    {
        get;
        private set;
    }
    #endregion Properties

    #region Public Methods

    public override TEvent Clone() {
        return new FloatingTextEvent(Text, Color, Position, Ttl, Rate);
    }

    public override string ToString() {
        return "[" + GetType().Name + " " + GetParamString() + "]";
    }
    #endregion Public Methods

    #region Protected Methods
    protected override string GetParamString() {
        return "position="+Position+" text="+Text+" color="+Color +" ttl: "+Ttl+" rate: "+Rate+" "+base.GetParamString();
    }
    #endregion Protected Methods
}
