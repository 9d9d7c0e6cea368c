/*
 * Test screen with an Open button that loads the mediator's Android join URL into the web login
 * view and shows it. It logs every message of NEW_USER responses.
 */
using UnityEngine;

public class WebLoginTestGUI : MonoEventDispatcher
{	
	protected override void Awake()
	{
		base.Awake();

		AddEventListener(JSONEventTypes.RESPONSE, OnNewUser, ElreviaJSONMessageTypes.NEW_USER);
	}

	protected void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	private void OnGUI()
	{
		if(GUI.Button(new Rect(20,20,100,44), "Open"))
		{
			OpenWebLogin();
		}
	}

	private void OpenWebLogin()
	{
		// Acts only while the view is hidden, so pressing Open again while it is visible does not
		// reload the page.
		if(WebLoginMediator.Instance.IsVisible == false)
		{
			WebLoginMediator.Instance.LoadUrl(WebLoginMediator.Instance.AndroidJoinUrl);

			WebLoginMediator.Instance.Show();
		}
	}

	private void OnNewUser(TEvent e)
	{
		ElreviaJSONEvent sle = e as ElreviaJSONEvent;

		foreach(ElreviaJSONBaseMessage msg in sle.Messages)
		{
			Debug.Log(msg.ToString());
		}
	}
}
