/*
 * A Send button dispatches a JSON request carrying one asset message for the current asset pack.
 * Each response registered under the asset-list message type is logged, first as a message count
 * and then message by message.
 */
using UnityEngine;

public class ElreviaJSONAssetListTestGUI : MonoEventDispatcher
{
	protected void Start()
	{
		AddEventListener(JSONEventTypes.RESPONSE, OnResponse, ElreviaJSONMessageTypes.ASSET_LIST);
	}
	
	public void OnGUI()
	{
		if (GUI.Button(new Rect(20, 20, 150, 60), "Send"))
		{
            DispatchEvent(new ElreviaJSONEvent(
                JSONEventTypes.REQUEST,
                new ElreviaJSONBaseMessage[] {
				new ElreviaJSONAssetMessage(AssetLoader.GetAssetPack()),
				}));
		}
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
