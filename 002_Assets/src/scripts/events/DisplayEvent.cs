/// <summary>
/// DisplayEvent
/// 
/// Event used to manipulate the properties of diplay elements.
/// </summary>
public class DisplayEvent : StateEvent {

	private DisplayEventTypes mDisplayEventType;
    private string mElement;
    private string mProp;
    private object mValue;
    
    /// <summary>
    /// Initializes a new instance of the DisplayEvent class.
    /// </summary>
    /// <param description="type">The event type.</param>
    public DisplayEvent(DisplayEventTypes type) : base(type) {
        DisplayEventType = type;
        Element = null;
        Prop = null;
        Value = null;
    }
    /// <summary>
    /// Initializes a new instance of the DisplayEvent class.
    /// </summary>
    /// <param description="type">The event type.</param>
    /// <param description="element">The name of the element.</param>
    public DisplayEvent(DisplayEventTypes type, string element) : base(type) {
        DisplayEventType = type;
        Element = element;
        Prop = null;
        Value = null;
    }
    /// <summary>
    /// Initializes a new instance of the DisplayEvent class.
    /// </summary>
    /// <param description="type">The event type.</param>
    /// <param description="element">The name of the element.</param>
    /// <param description="prop">The property being manipulated.</param>
    public DisplayEvent(DisplayEventTypes type, string element, string prop) : base(type) {
        // With no value given, Value stays null even when a property is named.
        DisplayEventType = type;
        Element = element;
        Prop = prop;
        Value = null;
    }
    /// <summary>
    /// Initializes a new instance of the DisplayEvent class.
    /// </summary>
    /// <param description="type">The event type.</param>
    /// <param description="element">The name of the element.</param>
    /// <param description="prop">The property being manipulated.</param>
    /// <param description="value">The value of the element's property.</param>
    public DisplayEvent(DisplayEventTypes type, string element, string prop, object value) : base(type) {
        DisplayEventType = type;
        Element = element;
        Prop = prop;
        Value = value;
    }
	
    /// <summary>
    /// Gets the DisplayEventType.
    /// </summary>
    private DisplayEventTypes DisplayEventType {
        get { return this.mDisplayEventType; }
        set { this.mDisplayEventType = value; }
    }
    /// <summary>
    /// Gets the name of the element.
    /// </summary>
    public string Element {
        get { return this.mElement; }
        private set { this.mElement = value; }
    }
    /// <summary>
    /// Gets the name of the property.
    /// </summary>
    public string Prop {
        get { return this.mProp; }
        private set { this.mProp = value; }
    }
    /// <summary>
    /// Gets the value of the property.
    /// </summary>
    public object Value {
        get { return this.mValue; }
        private set { this.mValue = value; }
    }

    /// <summary>
    /// Clones the event.
    /// </summary>
    /// <returns>A new cloned instance of this event.</returns>
    public override TEvent Clone() {
        // Clone uses the four-argument constructor, so every field carries over. The clone shares
        // the same Value object.
        return new DisplayEvent(DisplayEventType, Element, Prop, Value);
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
        // Null fields print as empty text. Value prints through its ToString.
        return "element=" + Element + " " +
               "prop=" + Prop + " " +
               "value=" + Value + " " +
               base.GetParamString();
    }
}
