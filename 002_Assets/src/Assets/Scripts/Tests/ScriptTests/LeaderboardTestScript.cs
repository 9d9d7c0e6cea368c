/*
 * Placeholder component whose Start and Update are empty, so it does nothing at runtime.
 */
using UnityEngine;

public class LeaderboardTestScript : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
