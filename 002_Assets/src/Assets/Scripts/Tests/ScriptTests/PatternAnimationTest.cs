/*
 * Plays a three-phase iTween pulse on its own GameObject at Start: it spins and grows, swings back
 * and shrinks, then returns to level rotation and unit scale.
 */
using UnityEngine;
using System.Collections;

public class PatternAnimationTest : MonoBehaviour 
{
	private void Start()
	{
		// Each phase lasts speed seconds and starts speed later than the one before, so with 0.6
		// the phases begin at 0, 0.6 and 1.2 s and finish at 1.8 s.
		float speed = 0.6f;
		float scale = 1.3f;
		float rotate = 45.0f;

		Hashtable args = new Hashtable();
		args.Add("z", rotate);
		args.Add("time", speed);
		args.Add("delay", 0.0f);

		iTween.RotateAdd(this.gameObject, args);

		args = new Hashtable();
		args.Add("x", scale);
		args.Add("y", scale);
		args.Add("time", speed);
		args.Add("delay", 0.0f);

		iTween.ScaleAdd(this.gameObject, args);

		args = new Hashtable();
		// Adding -90 after +45 leaves the object at -45 degrees from where it started, until
		// RotateTo brings z back to 0.
		args.Add("z", -2.0f * rotate);
		args.Add("time", speed);
		args.Add("delay", speed);

		iTween.RotateAdd(this.gameObject, args);

		args = new Hashtable();
		args.Add("x", 0.7f);
		args.Add("y", 0.7f);
		args.Add("time", speed);
		args.Add("delay", speed);

		iTween.ScaleTo(this.gameObject, args);

		args = new Hashtable();
		args.Add("z", 0);
		args.Add("time", speed);
		args.Add("delay", 2.0f * speed);

		iTween.RotateTo(this.gameObject, args);

		args = new Hashtable();
		args.Add("x", 1.0f);
		args.Add("y", 1.0f);
		args.Add("time", speed);
		args.Add("delay", 2.0f * speed);

		iTween.ScaleTo(this.gameObject, args);
	}

	private void Update()
	{
	}
}
