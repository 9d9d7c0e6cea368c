// Stand-in for the iTween tweening plugin, written from the game's calls: each call adds a tween to the target that
// moves, rotates or scales it over simulated time (after "delay", for "time" seconds, linearly whatever the
// "easetype"), calls the "onupdate" method by name on its target each frame and the "oncomplete" one at the end.
// Hash keys: "amount" (Vector3) or "x", "y", "z"; "time", "delay", "isLocal", "name", "easetype",
// "onupdate"/"onupdatetarget", "oncomplete"/"oncompletetarget".
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear, easeInCirc, easeOutQuad, easeOutBounce, easeInOutSine
	}

	private enum Kind
	{
		Move, Rotate, Scale
	}

	private Kind mKind;
	private Vector3 mFrom;
	private Vector3 mTo;
	private bool mAdd;
	private Vector3 mAmount;
	private bool mLocal;
	private float mTime;
	private float mDelay;
	private float mElapsed;
	private bool mStarted;
	private string mOnUpdate;
	private GameObject mOnUpdateTarget;
	private string mOnComplete;
	private GameObject mOnCompleteTarget;

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true, 1f); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true, 1f); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false, 1f); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, true, 1f); }
	// RotateBy's amounts are whole turns
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, true, 360f); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false, 1f); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false, 1f); }
	public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true, 1f); }

	private static void Launch(GameObject target, Hashtable args, Kind kind, bool add, float unit)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.mKind = kind;
		tween.mAdd = add;
		tween.mLocal = args.ContainsKey("isLocal") && (bool)args["isLocal"];
		tween.mTime = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.mDelay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		tween.mOnUpdate = args["onupdate"] as string;
		tween.mOnUpdateTarget = (args["onupdatetarget"] as GameObject) ?? target;
		tween.mOnComplete = args["oncomplete"] as string;
		tween.mOnCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;

		Vector3 values = args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero;
		tween.mAmount = new Vector3(Get(args, "x", values.x), Get(args, "y", values.y), Get(args, "z", values.z)) * unit;
		if (!add)
		{
			// unnamed axes stay where they are
			Vector3 now = tween.Current();
			// The To methods read only "x", "y" and "z" here. An "amount" entry is overwritten on
			// this line, and the "position", "rotation" and "scale" keys that iTween's MoveTo,
			// RotateTo and ScaleTo accept are never read.
			tween.mAmount = new Vector3(Get(args, "x", now.x), Get(args, "y", now.y), Get(args, "z", now.z));
		}
		if (tween.mDelay <= 0)
		{
			tween.Begin();
		}
	}

	private static float Get(Hashtable args, string key, float otherwise)
	{
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : otherwise;
	}

	private Vector3 Current()
	{
		switch (mKind)
		{
			case Kind.Move: return mLocal ? transform.localPosition : transform.position;
			case Kind.Rotate: return transform.localRotation.eulerAngles;
			default: return transform.localScale;
		}
	}

	private void Apply(Vector3 value)
	{
		switch (mKind)
		{
			case Kind.Move:
				if (mLocal) transform.localPosition = value; else transform.position = value;
				break;
			case Kind.Rotate:
				transform.localRotation = Quaternion.Euler(value);
				break;
			default:
				transform.localScale = value;
				break;
		}
	}

	private void Begin()
	{
		mStarted = true;
		mFrom = Current();
		mTo = mAdd ? mFrom + mAmount : mAmount;
	}

	private void Update()
	{
		mElapsed += Time.deltaTime;
		if (!mStarted)
		{
			if (mElapsed < mDelay)
			{
				return;
			}
			mElapsed -= mDelay;
			Begin();
		}
		float t = mTime <= 0 ? 1f : Mathf.Min(1f, mElapsed / mTime);
		// Rotations are interpolated per Euler axis in the 0..360 range. So RotateTo from 350 to
		// 10 degrees turns 340 degrees back through 180, where iTween takes the 20-degree way
		// round.
		Apply(mFrom + (mTo - mFrom) * t);
		if (mOnUpdate != null && mOnUpdateTarget != null)
		{
			mOnUpdateTarget.SendMessage(mOnUpdate);
		}
		if (t >= 1f)
		{
			Destroy(this);
			if (mOnComplete != null && mOnCompleteTarget != null)
			{
				mOnCompleteTarget.SendMessage(mOnComplete);
			}
		}
	}
}
