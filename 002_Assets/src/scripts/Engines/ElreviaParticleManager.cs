/*
 * ParticleEffect reads a sprite's UV rectangle once in Awake, applies it as texture scale and
 * offset to each emitter's material, and then destroys the sprite. Emit moves the effect to a
 * given point, keeping the effect's own depth, and fires every emitter. ElreviaParticleManager
 * listens for ADD and SPAWN particle events. ADD instantiates the event's effect under the manager
 * and stores the clone by name. SPAWN looks that name up and emits at the event position, so an
 * ADD must come before any SPAWN for the same name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffect : MonoBehaviour {
    public Sprite2D frameSprite;
    public ParticleEmitter[] emitters;

    private Transform mTransform;

    #region Properties
    private Sprite2D FrameSprite {
        get {
            return frameSprite;
        }
    }
    
    private Transform Transform {
        get {
            return mTransform;
        }
        set {
            mTransform = value;
        }
    }
    
    private ParticleEmitter[] Emitters
    {
        get {
            return emitters;
        }
    }
    #endregion Properties
	
	#region Public methods
    protected void Awake() {
        Transform = transform;
        // The sprite is enabled only long enough to read its UVs. It is then disabled and
        // destroyed, so frameSprite cannot be used after Awake.
        FrameSprite.enabled = true;
        Rect r = FrameSprite.GetUVs();
        FrameSprite.enabled = false;

        FrameSprite.gameObject.SetActiveRecursively(false);
        Destroy(FrameSprite.gameObject);

        foreach(ParticleEmitter pe in Emitters) {
            // Scale and offset map the material's texture onto the sprite's region. For example, r
            // = (0.5, 0.25, 0.25, 0.25) shows the quarter-size cell that starts at u = 0.5, v =
            // 0.25.
            pe.renderer.material.SetTextureScale ("_MainTex", new Vector2(r.width, r.height));
            pe.renderer.material.SetTextureOffset("_MainTex", new Vector2(r.x,r.y));
        }
    }

    public void Emit(Vector3 pos) {
        // Only x and y come from the caller; the effect keeps its current z.
        pos.z = Transform.position.z;
	    Transform.position = pos;
        foreach(ParticleEmitter pe in Emitters) {
		    pe.Emit();
        }
    }
	#endregion
}

/// <summary>
/// This manager takes as responsibility all the ParticleEvent types.
/// The managers uses its name to associate each event to the appropiate instance.
/// </summary>
public class ElreviaParticleManager : DisplayElement {

    private Dictionary<string, ParticleEffect> mParticleEffects;

    #region Protected Factory Methods
    protected override void Awake() {
        base.Awake();
        ParticleEffects = new Dictionary<string, ParticleEffect>();
        AddEventListener(ParticleEventTypes.ADD, OnAdd);
        AddEventListener(ParticleEventTypes.SPAWN, OnSpawn);
    }
    #endregion Protected Factory Methods

    #region Private Properties
    private Dictionary<string, ParticleEffect> ParticleEffects
    {
        get {
            return mParticleEffects;
        }
        set {
            mParticleEffects = value;
        }
    }
    #endregion Private Properties

    #region EventListeners
    private void OnAdd(TEvent e) {
        ParticleEvent particleEvent = e as ParticleEvent;

        ParticleEffect s = Instantiate(particleEvent.Effect) as ParticleEffect;
        s.transform.parent = Transform;
        s.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        // Dictionary.Add throws on a duplicate name, but only after the clone has already been
        // instantiated and parented.
        ParticleEffects.Add(particleEvent.Name, s);
    }

    private void OnSpawn(TEvent e) {
        ParticleEvent particleEvent = e as ParticleEvent;
        // A SPAWN for a name that was never added is ignored silently.
        if(ParticleEffects.ContainsKey(particleEvent.Name)) {
            ParticleEffects[particleEvent.Name].Emit(particleEvent.Position);
        }
    }
    #endregion EventListeners
}
