using System;

/// <summary>
/// ActionEvent
/// 
/// Event to trigger a certain action available from ActionPlugins.
/// </summary>
public class ActionEvent : StateEvent {

	private ActionEventTypes mActionEventType;
    private string mElement;
    private string mAction;
    private object mActionArgs;
    
    /// <summary>
    /// Initializes a new instance of the ActionEvent class.
    /// </summary>
    /// <param description="type">The event type.</param>
    /// <param description="element">The name of the element triggering the action.</param>
    /// <param description="action">The name of the action to trigger.</param>
    public ActionEvent(ActionEventTypes type, string element, string action) : base(type) {
        // The type goes both to the base and into its own field, so Clone can rebuild the event.
        ActionEventType = type;
        Element = element;
        Action = action;
        ActionArgs = null;

        // Both constructors set the inherited Args to the element name, so base handling sees the
        // element rather than the action.
        Args = element;
    }
    /// <summary>
    /// Initializes a new instance of the ActionEvent class.
    /// </summary>
    /// <param description="type">The event type.</param>
    /// <param description="element">The name of the element triggering the action.</param>
    /// <param description="action">The name of the action to trigger.</param>
    /// <param description="actionArgs">The name of the arguments to pass along with the action.</param>
    public ActionEvent(ActionEventTypes type, string element, string action, object actionArgs) : base(type) {
        ActionEventType = type;
        Element = element;
        Action = action;
        ActionArgs = actionArgs;

        Args = element;
    }

    /// <summary>
    /// Gets the ActionEventType.
    /// </summary>
    public ActionEventTypes ActionEventType {
        get { return this.mActionEventType; }
        private set { this.mActionEventType = value; }
    }
    /// <summary>
    /// Gets the name of the element.
    /// </summary>
    public string Element {
        get { return this.mElement; }
        private set { this.mElement = value; }
    }
    /// <summary>
    /// Gets the name of the action.
    /// </summary>
    public string Action {
        get { return this.mAction; }
        private set { this.mAction = value; }
    }
    /// <summary>
    /// Gets the arguments passed along with the action.
    /// </summary>
    public object ActionArgs {
        get { return this.mActionArgs; }
        private set { this.mActionArgs = value; }
    }

    /// <summary>
    /// Clones the event.
    /// </summary>
    /// <returns>A new cloned instance of this event.</returns>
    public override TEvent Clone() {
        // Clone always uses the four-argument constructor. The clone shares the same ActionArgs
        // object as the original.
        return new ActionEvent(ActionEventType, Element, Action, ActionArgs);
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
        // A null Element, Action or ActionArgs prints as empty text. ActionArgs otherwise prints
        // through its ToString.
        return "element=" + Element + " " +
               "action=" + Action + " " +
               "actionArgs=" + ActionArgs + " " +
               base.GetParamString();
    }
}
