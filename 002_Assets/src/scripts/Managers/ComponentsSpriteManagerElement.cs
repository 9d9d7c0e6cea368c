/*
 * Caches the SpriteManager that RequireComponent guarantees on this GameObject, so Manager stays
 * null until Awake has run.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteManager))]
public class ComponentsSpriteManagerElement : DisplayElement 
{
    private SpriteManager mManager;

    #region properties
    public SpriteManager Manager {
        get {
            return mManager;
        }
        private set {
            mManager = value;
        }
    }
    #endregion

	protected override void Awake() {
        base.Awake();
        Manager = GetComponent<SpriteManager>();
	}
}
