/*
 * Carries both kinds of particle request. The constructor that takes an effect builds an ADD,
 * which registers a prefab under a name. The constructor that takes a position builds a SPAWN,
 * which fires the registered effect at that point. Name is the key that links an ADD to later
 * SPAWNs. The private constructor lets Clone copy either kind with its type unchanged.
 */
using UnityEngine;

public class ParticleEvent : StateEvent {
    private ParticleEventTypes mParticleEventType;
    private string mName;
    private Vector3 mPosition;
    private ParticleEffect mEffect;

    public ParticleEvent(ParticleEffect effect, string name) :
        base(ParticleEventTypes.ADD) {
        ParticleEventType = ParticleEventTypes.ADD;
        Name = name;
        // An ADD carries no position, so Position is the zero vector.
        Position = new Vector3();
        Effect = effect;
	}

    public ParticleEvent(string name, Vector3 pos) :
        base(ParticleEventTypes.SPAWN) {
        ParticleEventType = ParticleEventTypes.SPAWN;
        Name = name;
        Position = pos;
        // A SPAWN carries no effect, so consumers should read only Name and Position from it.
        Effect = null;
	}
	
    private ParticleEvent(ParticleEventTypes type, string name, Vector3 pos, ParticleEffect effect) :
        base(type) {
        ParticleEventType = type;
        Name = name;
        Position = pos;
        Effect = effect;
    }

    #region Properties
	public ParticleEventTypes ParticleEventType {
        get {
            return mParticleEventType;
        }
        private set {
            mParticleEventType = value;
        }
    }

    public string Name {
        get {
            return mName;
        }
        private set {
            mName = value;
        }
    }

    public Vector3 Position
    {
        get {
            return mPosition;
        }
        private set {
            mPosition = value;
        }
    }
	
	public ParticleEffect Effect
	{
		get {
			return mEffect;
		}
		private set {
			mEffect = value;
		}
	}
	
    #endregion Properties

    #region Public Methods
    public override TEvent Clone() {
        return new ParticleEvent(ParticleEventType, Name, Position, Effect);
    }

    public override string ToString() {
        return "[" + GetType().Name + " " + GetParamString() + "]";
    }
    #endregion Public Methods

    #region protected methods
    protected override string GetParamString() {
        // For a SPAWN, Effect is null, and string concatenation prints null as empty text after
        // "effect=".
        return "position="+Position+" name="+Name +" effect="+Effect+" "+base.GetParamString();
    }
    #endregion protected methods
}
