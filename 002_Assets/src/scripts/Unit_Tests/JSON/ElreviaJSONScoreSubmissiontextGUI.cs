/*
 * A Send button dispatches one JSON request. It pairs a user-auth message built from
 * ElreviaJSONManager.DEBUG_LOGIN and DEBUG_GUID with a score submission. Score-submit responses
 * are logged as a count, then message by message.
 */
using UnityEngine;

public class ElreviaJSONScoreSubmissiontextGUI : MonoEventDispatcher
{	
	protected void Start()
	{
		AddEventListener(JSONEventTypes.RESPONSE, OnResponse, ElreviaJSONMessageTypes.SCORE_SUBMIT);
	}

	public void OnGUI()
	{
		if (GUI.Button(new Rect(20, 20, 150, 60), "Send"))
		{
			ElreviaJSONScoreSubmissionMessage score = new ElreviaJSONScoreSubmissionMessage();
			// Two fixed sample scores, 1000 and 2000, fill the submission's list in that order.
			score.ScoreList.Add(new ElreviaMatchScore(1000));
			score.ScoreList.Add(new ElreviaMatchScore(2000));
			
            DispatchEvent(new ElreviaJSONEvent(
                JSONEventTypes.REQUEST,
                new ElreviaJSONBaseMessage[] {
				new ElreviaJSONUserAuthMessage(ElreviaJSONManager.DEBUG_LOGIN, ElreviaJSONManager.DEBUG_GUID),
				score,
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
