/*
 * Test component that sends a leaderboard request, together with an auth message, when an
 * on-screen button is pressed. It logs the message count and each message of the JSON responses it
 * receives.
 */
using UnityEngine;

public class ElreviaJSONUserLBTestScript : MonoEventDispatcher
{
	/// <summary>
	/// Public count and offset values that are copied into each new leaderboard message.
	/// </summary>
	public int count;
	public int offset;

	public ElreviaJSONUserLBTestScript()
	{
	}

	protected void Start()
	{
		AddEventListener(JSONEventTypes.RESPONSE, OnResponse, ElreviaJSONMessageTypes.USER_AUTH);
		AddEventListener(JSONEventTypes.RESPONSE, OnResponse, ElreviaJSONMessageTypes.USER_LB);
	}

	public void OnGUI()
	{
		if(GUI.Button(new Rect(20, 20, 150, 60), "Send"))
		{
			ElreviaJSONUserLBMessage msg = new ElreviaJSONUserLBMessage(count, offset);
			// The auth message with fixed test credentials comes before the leaderboard message in
			// the array.
			DispatchEvent(new ElreviaJSONEvent(JSONEventTypes.REQUEST, new ElreviaJSONBaseMessage[] {
		    	new ElreviaJSONUserAuthMessage("TEST_USER_ID", "TEST_AUTH_TOKEN"),
			msg}));
		}
	}

	private void OnResponse(TEvent e)
	{
		ElreviaJSONEvent sEvent = e as ElreviaJSONEvent;

		Debug.Log("JSON Response: " + sEvent.Messages.Count);

		foreach(ElreviaJSONBaseMessage msg in sEvent.Messages)
		{
			Debug.Log(msg.ToString());
		}
	}
}
