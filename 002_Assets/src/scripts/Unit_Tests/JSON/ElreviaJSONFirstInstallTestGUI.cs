/*
 * On Awake, registers three response handlers, one each for the new-user, asset-list and
 * challenge-config message types. It then at once dispatches a single request. That request holds
 * a challenge-config message stamped with the current local time and an asset message for the
 * current pack. Each handler logs its own name with the message count, then every message.
 */
using UnityEngine;

public class ElreviaJSONFirstInstallTestGUI : MonoEventDispatcher
{
	protected override void Awake()
	{
		base.Awake();
	
		// Registering before dispatching means that any response, even one raised during
		// DispatchEvent, finds its handler.
		AddEventListener(JSONEventTypes.RESPONSE, OnReceivedNewUserResponse, ElreviaJSONMessageTypes.NEW_USER);
		AddEventListener(JSONEventTypes.RESPONSE, OnReceivedAssetListResponse, ElreviaJSONMessageTypes.ASSET_LIST);
		AddEventListener(JSONEventTypes.RESPONSE, OnReceivedChallengeResponse, ElreviaJSONMessageTypes.REQ_CHAL_CFG);
        DispatchEvent(new ElreviaJSONEvent(
        JSONEventTypes.REQUEST,
        new ElreviaJSONBaseMessage[] {
												new ElreviaJSONReqChalCfg(System.DateTime.Now),
												new ElreviaJSONAssetMessage(AssetLoader.GetAssetPack()),}));
	}

	#region First Install Response Functions

	private void OnReceivedNewUserResponse(TEvent e)
	{
		ElreviaJSONEvent evt = e as ElreviaJSONEvent;
		Debug.Log("OnReceivedNewUserResponse: " + evt.Messages.Count);
		foreach (ElreviaJSONBaseMessage msg in evt.Messages)
		{
			Debug.Log(msg.ToString());
		}
	}
	
	private void OnReceivedAssetListResponse(TEvent e)
	{
		ElreviaJSONEvent evt = e as ElreviaJSONEvent;
		Debug.Log("OnReceivedAssetListResponse: " + evt.Messages.Count);
		foreach (ElreviaJSONBaseMessage msg in evt.Messages)
		{
			Debug.Log(msg.ToString());
		}
	}
	
	private void OnReceivedChallengeResponse(TEvent e)
	{
		ElreviaJSONEvent evt = e as ElreviaJSONEvent;
		Debug.Log("OnReceivedChallengeResponse: " + evt.Messages.Count);
		foreach (ElreviaJSONBaseMessage msg in evt.Messages)
		{
			Debug.Log(msg.ToString());
		}
	}
	
	#endregion
}
