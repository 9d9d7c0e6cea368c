using UnityEngine;

/// <summary>
/// SoundEvent
/// 
/// Event for controlling sound on loading game files.
/// </summary>
public class SoundEvent : StateEvent {

	private SoundEventTypes mSoundEventType;
    private string mID;
    private string mUrl;
    private double mVolume;
    private GameObject mSource;
    
    /// <summary>
    /// Initializes a new instance of the SoundEvent class.
    /// </summary>
    /// <param name="type">The event type.</param>
    public SoundEvent(SoundEventTypes type) : base(type) {
        SoundEventType = type;
        ID = null;
        Url = null;
        // Volume defaults to 1.0 when none is given. A VOLUME event built without a volume
        // therefore means full volume.
        Volume = 1.0;
        Source = null;
    }

    /// <summary>
    /// Initializes a new instance of the SoundEvent class.
    /// </summary>
    /// <param name="type">The event type.</param>
    /// <param name="id">ID for the sound or GameObject to be loaded.</param>
    public SoundEvent(SoundEventTypes type, string id) : base(type) {
        SoundEventType = type;
        ID = id;
        Url = null;
        Volume = 1.0;
        Source = null;
    }
    /// <summary>
    /// Initializes a new instance of the SoundEvent class.
    /// </summary>
    /// <param name="type">The event type.</param>
    /// <param name="id">ID for the sound or GameObject to be loaded.</param>
    /// <param name="url">URL pointing to a sound bundle. If bundle id no other value</param>
    public SoundEvent(SoundEventTypes type, string id, string url) : base(type) {
        SoundEventType = type;
        ID = id;
        Url = url;
        Volume = 1.0;
        Source = null;
    }
    /// <summary>
    /// Initializes a new instance of the SoundEvent class.
    /// </summary>
    /// <param name="type">The event type.</param>
    /// <param name="id">ID for the sound or GameObject to be loaded.</param>
    /// <param name="url">URL pointing to a sound bundle. If bundle id no other value</param>
    /// <param name="volume">Volume to set for the sound or sound bundle.</param>
    public SoundEvent(SoundEventTypes type, string id, string url, double volume) : base(type) {
        SoundEventType = type;
        ID = id;
        Url = url;
        Volume = volume;
        Source = null;
    }
    /// <summary>
    /// Initializes a new instance of the SoundEvent class.
    /// </summary>
    /// <param name="id">Sound ID.</param>
    /// <param name="source">Sound source file.</param>
    public SoundEvent(string id, GameObject source) : base(SoundEventTypes.LOAD) {
        // This constructor and the protected one are the only ones that set Source. The type is
        // always LOAD here.
        SoundEventType = SoundEventTypes.LOAD;
        ID = id;
        Url = null;
        Volume = 1.0;
        Source = source;
    }
    /// <summary>
    /// Initializes a new instance of the SoundEvent class.
    /// </summary>
    /// <param name="type">The event type.</param>
    /// <param name="source">Sound source file.</param>
    /// <param name="id">Sound ID.</param>
    /// <param name="url">URL pointing to a sound bundle.</param>
    /// <param name="volume">Volume to set for the sound or sound bundle.</param>
    protected SoundEvent(SoundEventTypes type, GameObject source, string id, string url, double volume) : base(type) {
        // Clone uses this constructor, because no public one takes both a type and a source.
        SoundEventType = type;
        ID = id;
        Url = url;
        Volume = volume;
        Source = source;
    }
	
    /// <summary>
    /// Gets the SoundEventType.
    /// </summary>
    private SoundEventTypes SoundEventType {
        get { return this.mSoundEventType; }
        set { this.mSoundEventType = value; }
    }
    /// <summary>
    /// Gets the ID of the sound or GameObject.
    /// </summary>
    public string ID {
        get { return this.mID; }
        private set { this.mID = value; }
    }
    /// <summary>
    /// Gets the URL to use for loading.
    /// </summary>
    public string Url {
        // Null unless one of the url constructors was used.
        get { return this.mUrl; }
        private set { this.mUrl = value; }
    }
    /// <summary>
    /// Gets the volume of the sound or sound bundle.
    /// </summary>
    public double Volume {
        // Kept as a double, while SoundManager casts it to float when applying it.
        get { return this.mVolume; }
        private set { this.mVolume = value; }
    }
    /// <summary>
    /// Gets the source of the sound if it has been loaded.
    /// </summary>
    public GameObject Source {
        get { return this.mSource; }
        private set { this.mSource = value; }
    }

    /// <summary>
    /// Clones the event.
    /// </summary>
    /// <returns>A new cloned instance of this event.</returns>
    public override TEvent Clone() {
        // The clone shares the same Source GameObject as the original.
        return new SoundEvent(SoundEventType, Source, ID, Url, Volume);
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
        // Null fields print as empty text.
        return "type=" + SoundEventType +
               "id=" + ID + " " +
               "url=" + Url + " " +
               "volume=" + Volume + " " +
               " source=" + Source + " " +
               base.GetParamString();
    }
}
