/*
 * A Send button dispatches a JSON request with a single user-auth message built from
 * ElreviaJSONManager.DEBUG_LOGIN and DEBUG_GUID. Responses registered under the user-auth type are
 * logged as a count followed by each message.
 */
using UnityEngine;

public class UserAuthTestGUI : MonoEventDispatcher
{
	protected void Start()
	{
		AddEventListener(JSONEventTypes.RESPONSE, OnUserAuth, ElreviaJSONMessageTypes.USER_AUTH);
	}
	
	public void OnGUI()
	{
		if (GUI.Button(new Rect(20, 20, 150, 60), "Send"))
		{
            DispatchEvent(new ElreviaJSONEvent(
                JSONEventTypes.REQUEST,
                new ElreviaJSONBaseMessage[] {
				new ElreviaJSONUserAuthMessage(ElreviaJSONManager.DEBUG_LOGIN, ElreviaJSONManager.DEBUG_GUID),
				}));
		}
	}
	
	private void OnUserAuth(TEvent e)
	{
		ElreviaJSONEvent evt = e as ElreviaJSONEvent;
		Debug.Log("JSON USER_AUTH Response: " + evt.Messages.Count);
		foreach (ElreviaJSONBaseMessage msg in evt.Messages)
		{
			Debug.Log(msg.ToString());
		}
	}
}
