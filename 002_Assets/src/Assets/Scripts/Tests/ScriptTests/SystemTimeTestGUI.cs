/*
 * Logs at Start the ticks (100-nanosecond units) elapsed between a fixed UTC reference DateTime
 * and now, and quits when Escape is released.
 */
using UnityEngine;
using System;

public class SystemTimeTestGUI : MonoBehaviour
{
	private void Start()
	{
		DateTime refDate = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);

		Debug.Log("Minutes: " + (DateTime.UtcNow - refDate).Ticks);
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
	}
}
