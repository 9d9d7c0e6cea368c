/// <summary>
/// GameEvent
/// 
/// Event for controlling the game layers.
/// </summary>
public class GameEvent : StateEvent {

	private GameEventTypes mGameEventType;
    
    /// <summary>
    /// Initializes a new instance of the GameEvent class.
    /// </summary>
    /// <param name="type">The event type.</param>
    public GameEvent(GameEventTypes type) : base(type) {
        // Only the type is stored. It is kept here so Clone can rebuild the event.
        GameEventType = type;
    }

    /// <summary>
    /// Gets the GameEventType.
    /// </summary>
    private GameEventTypes GameEventType {
        get { return this.mGameEventType; }
        set { this.mGameEventType = value; }
    }

    /// <summary>
    /// Clones the event.
    /// </summary>
    /// <returns>A new cloned instance of this event.</returns>
    public override TEvent Clone() {
        // Clone carries only the type, since this event has no other payload.
        return new GameEvent(GameEventType);
    }

    /// <summary>
    /// Gets a complete string representation of this event.
    /// </summary>
    /// <returns>A complete string representation of this event.</returns>
    public override string ToString() {
        return "[" + GetType().Name + " " + GetParamString() + "]";
    }
    /// <summary>
    /// Gets a string representation of the event's parameters.
    /// </summary>
    /// <returns>A string representation of the event's parameters.</returns>
    protected override string GetParamString() {
        // Nothing is added beyond the base parameters.
        return base.GetParamString();
    }
}
