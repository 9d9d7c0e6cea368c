/*
 * Posts a serialized request event as JSON over HTTP and dispatches the reply as an event. Reset
 * subscribes to REQUEST events. Each request starts a coroutine that sends the body with a Basic
 * Authorization header to the subclass's PostUrl. When the request completes, it dispatches a
 * clone of the request marked either ERROR with the error text, or RESPONSE with the deserialized
 * body.
 */
using System.Collections;
using System.Text;
using System;
using UnityEngine;

public abstract class JSONClient<T> : SingletonMonoEventDispatcher<T> where T : UnityEngine.Object
{
	protected JSONClient()
	{
	}
	public virtual void Reset()
	{
		// Nothing is posted until this has run, since it is the only place OnRequest is
		// registered.
		AddEventListener(JSONEventTypes.REQUEST, new EventListenerCallback(OnRequest));
	}
	private void OnRequest(TEvent e)
	{
		JSONEvent evt = e as JSONEvent;
		// The cast assumes every REQUEST event is a JSONEvent, and the same event object is later
		// reused to build the reply.
		StartCoroutine(PostJSON(evt.Serialize(), evt));
	}
	protected virtual IEnumerator PostJSON(string json, JSONEvent evt)
	{
		Debug.Log("Request POST (" + PostUrl + ":\n\n" + json);
		Hashtable headers = new Hashtable();
		headers["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("USERNAME" + ":" + "PASSWORD"));
		WWW request = new WWW(PostUrl, System.Text.Encoding.UTF8.GetBytes(json), headers);

		// Suspends the coroutine until the WWW transfer finishes or fails.
		yield return request;
		
		if (request.error != null)
		{
			// The type is set on the original request event before cloning, so the caller's event
			// is also left marked ERROR or RESPONSE.
			evt.JSONEventType = JSONEventTypes.ERROR;
			JSONEvent response = evt.Clone() as JSONEvent;
			response.Error = request.error;
			DispatchEvent(response);
		}
		else
		{
			evt.JSONEventType = JSONEventTypes.RESPONSE;
			JSONEvent response = evt.Clone() as JSONEvent;
			string responseJson = Encoding.UTF8.GetString(request.bytes);
			Debug.Log("Responce POST:\n\n" + responseJson);
			// Hack to find JSON inside of response
			int firstIndex = responseJson.IndexOf("[");
			int lastIndex = responseJson.LastIndexOf("]");
			if (firstIndex >= 0 && lastIndex >= firstIndex)
			{
				// Keeps the text from the first '[' to the last ']'. Example: "ok[1,2]\n" has
				// firstIndex 2 and lastIndex 6, giving a length of 5 and the string "[1,2]".
				// Without both brackets, the text is left unchanged.
				responseJson = responseJson.Substring(firstIndex, lastIndex - firstIndex + 1);
			}
			response.Deserialize(responseJson);
			DispatchEvent(response);
		}
	}
	protected abstract string PostUrl { get; }
}
