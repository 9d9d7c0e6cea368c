/*
 * Gives a MonoBehaviour subclass one static instance: the first object to run Awake registers
 * itself, or reading Instance before any exists creates a GameObject named after T that carries
 * the component.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : UnityEngine.Object
{
	public static T _Instance;

	#region Public Properties

	public static T Instance
	{
		get
		{
			if (_Instance == null)
			{
				GameObject parent = new GameObject(typeof(T).Name);
				// Kept across scene loads, so a scene change does not destroy the created
				// instance.
				DontDestroyOnLoad(parent);
				_Instance = parent.AddComponent(typeof(T)) as T;
			}

			return _Instance;
		}
	}

	public GameObject GameObject
	{
		get { return mGameObject; }
		private set { mGameObject = value; }
	}

	public Transform Transform
	{
		get { return mTransform; }
		private set { mTransform = value; }
	}

	#endregion

	#region Unity Methods

	protected virtual void Awake()
	{
		GameObject = gameObject;
		Transform = transform;

		// A later instance leaves the already registered one in place.
		if (_Instance == null)
		{
			_Instance = this as T;
		}
	}

	#endregion

	#region Private Properties

	private GameObject mGameObject;
	private Transform mTransform;

	#endregion
}
