/// <summary>
/// PluginEvent
/// 
/// Event used to manage plugins based on the IPlugin interface.
/// </summary>
public class PluginEvent : TEvent {

	private PluginEventTypes mPluginEventType;
    private string mID;
    private IPlugin mData;
    private object mPluginArgs;

    /// <summary>
    /// Initializes a new instance of the PluginEvent class.
    /// </summary>
    /// <param name="type">The event type.</param>
    public PluginEvent(PluginEventTypes type) : base(type) {
        // Constructors that take fewer arguments leave the remaining fields null.
        PluginEventType = type;
        ID = null;
        Data = null;
        PluginArgs = null;
    }
    /// <summary>
    /// Initializes a new instance of the PluginEvent class.
    /// </summary>
    /// <param name="type">The event type.</param>
    /// <param name="id">The id of the plugin.</param>
    public PluginEvent(PluginEventTypes type, string id) : base(type) {
        PluginEventType = type;
        ID = id;
        Data = null;
        PluginArgs = null;
    }
    /// <summary>
    /// Initializes a new instance of the PluginEvent class.
    /// </summary>
    /// <param name="type">The event type.</param>
    /// <param name="id">The id of the plugin.</param>
    /// <param name="data">An instance of the plugin.</param>
    public PluginEvent(PluginEventTypes type, string id, IPlugin data) : base(type) {
        PluginEventType = type;
        ID = id;
        Data = data;
        PluginArgs = null;
    }
    /// <summary>
    /// Initializes a new instance of the PluginEvent class.
    /// </summary>
    /// <param name="type">The event type.</param>
    /// <param name="id">The id of the plugin.</param>
    /// <param name="data">An instance of the plugin.</param>
    /// <param name="pluginArgs">Arguments for events on the plugin instance.</param>
    public PluginEvent(PluginEventTypes type, string id, IPlugin data, object pluginArgs) : base(type) {
        PluginEventType = type;
        ID = id;
        Data = data;
        PluginArgs = pluginArgs;
    }
	
    /// <summary>
    /// Gets the PluginEventType.
    /// </summary>
    private PluginEventTypes PluginEventType {
        // Private, so the stored type is readable only inside this class. Clone relies on it.
        get { return this.mPluginEventType; }
        set { this.mPluginEventType = value; }
    }
    /// <summary>
    /// Gets the id of the plugin.
    /// </summary>
    public string ID {
        get { return this.mID; }
        private set { this.mID = value; }
    }
    /// <summary>
    /// Gets the instance of the plugin.
    /// </summary>
    public IPlugin Data {
        // Holds a plugin instance reference, not a copy of one.
        get { return this.mData; }
        private set { this.mData = value; }
    }
    /// <summary>
    /// Gets the arguments for events on the plugin instance.
    /// </summary>
    public object PluginArgs {
        get { return this.mPluginArgs; }
        private set { this.mPluginArgs = value; }
    }
    /// <summary>
    /// Clones the event.
    /// </summary>
    /// <returns>A new cloned instance of this event.</returns>
    public override TEvent Clone() {
        // Clone passes the same plugin instance and PluginArgs object to the new event.
        return new PluginEvent(PluginEventType, ID, Data, PluginArgs);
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
        // A null Data or PluginArgs prints as empty text.
        return "id=" + ID + " " +
               "data=" + Data + " " +
               "pluginArgs=" + PluginArgs +
               base.GetParamString();
    }
}
