/*
 * Listens from Start and logs every message of any JSON response it receives. Its Send button is
 * drawn but dispatches nothing.
 */
using UnityEngine;

public class ElreviaJSONFullTestGUI : MonoEventDispatcher
{
	protected void Start()
	{
		AddEventListener(JSONEventTypes.RESPONSE, OnResponse);
	}
	
	public void OnGUI()
	{
		if (GUI.Button(new Rect(20, 20, 150, 60), "Send"))
		{
		}
	}
	
	private void OnResponse(TEvent e)
	{
		ElreviaJSONEvent evt = e as ElreviaJSONEvent;
		foreach (ElreviaJSONBaseMessage msg in evt.Messages)
		{
			Debug.Log(msg.ToString());
		}
	}
}
