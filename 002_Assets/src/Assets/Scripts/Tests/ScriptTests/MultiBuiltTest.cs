/*
 * Android test that attaches the thread to JNI, looks up a Java activity class and logs its static
 * _Instance object, and quits when Escape is released.
 */
using UnityEngine;

public class MultiBuiltTest : MonoBehaviour 
{
	private void Start () 
	{
		AndroidJNI.AttachCurrentThread();
		// The using blocks dispose the Java class and object proxies as soon as they have been
		// logged.
		using(AndroidJavaClass activityClass = new AndroidJavaClass("com.elrevia.slingodailychallenge.SDCActivity")) 
		{
			Debug.Log("playerClass: " + activityClass);
			using(AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("_Instance")) 
			{
				Debug.Log("sdcActivity: " + activity);
			}
		}
	}
	
	protected void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
