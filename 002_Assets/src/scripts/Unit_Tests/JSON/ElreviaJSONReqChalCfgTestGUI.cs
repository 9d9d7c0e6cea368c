/*
 * On Awake, listens for JSON responses and dispatches one challenge-config request stamped with
 * the current local time. Each response is logged as a message count followed by every message.
 */
using UnityEngine;
using System;

public class ElreviaJSONReqChalCfgTestGUI : MonoEventDispatcher
{
	protected override void Awake()
	{
		base.Awake();
		
		AddEventListener(JSONEventTypes.RESPONSE, OnResponse);
		
		ElreviaJSONReqChalCfg request = new ElreviaJSONReqChalCfg(System.DateTime.Now);
		DispatchEvent(new ElreviaJSONEvent(JSONEventTypes.REQUEST, new ElreviaJSONBaseMessage[] {request}));
	}
	
	private void OnResponse(TEvent e)
	{
		ElreviaJSONEvent evt = e as ElreviaJSONEvent;
		Debug.Log("JSON Response: " + evt.Messages.Count);
		foreach (ElreviaJSONBaseMessage msg in evt.Messages)
		{
			Debug.Log(msg.ToString());
		}
	}
}
