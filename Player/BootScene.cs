using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace ElreviaPlayer
{
	// Builds the boot scene from BootScene.xml as the Unity player does at start, and reads what the phone shows.
	public static class BootScene
	{
		// Builds the scene of that name (Player/NAME.xml): the "Main Camera" when it has one, then the objects its "Scene"
		// text lists. The app's activity is there whatever the scene.
		public static void Build(string serverUrl, string dataDir, bool offline, string sceneName = "BootScene")
		{
			Simulation.Reset(dataDir, AppContext.BaseDirectory);
			if (offline)
			{
				Simulation.InternetReachability = NetworkReachability.NotReachable;
			}

			AssetBundle scene = new WWW("file://" + Path.Combine(AppContext.BaseDirectory, sceneName + ".xml")).assetBundle;
			GameObject camera = (GameObject)scene.Load("Main Camera");

			SDCActivity._Instance = new SDCActivity { ServerUrl = serverUrl };
			AndroidJavaClass.Register(YuMeSDK.ClassName, typeof(YuMeSDK));
			AndroidJavaClass.Register(BrightRollSDK.ClassName, typeof(BrightRollSDK));
			AndroidJavaClass.Register("com.elrevia.slingodailychallenge.SDCActivity", typeof(SDCActivity));
			if (camera != null)
			{
				UnityEngine.Object.Instantiate(camera);
			}
			TextAsset objects = scene.Load("Scene") as TextAsset;
			foreach (string name in objects == null ? new string[0] : objects.text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				UnityEngine.Object.Instantiate(scene.Load(name.Trim()));
			}

			// the EventSystem makes the JSON client (on the first Awake that needed it, or here); its setting is the server's URL
			_ = SingletonMonoBehaviour<EventSystem>.Instance;
			SingletonMonoBehaviour<ElreviaJsonClient>.Instance.postUrl = serverUrl + "json";
		}

		// The current state, the images and texts of the active objects, the GUI drawn in the last frame and the web view.
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			GameStateMachine machine = SingletonMonoBehaviour<GameStateMachine>._Instance;
			sb.AppendLine("state: " + (machine != null && machine.CurrentState != null ? machine.CurrentState.GetType().Name : "none"));
			// a number display's digits show as its number
			System.Collections.Generic.HashSet<SpriteRoot> digits = new System.Collections.Generic.HashSet<SpriteRoot>();
			foreach (GameObject go in Simulation.GameObjects)
			{
				foreach (NumberDisplay number in go.GetComponents<NumberDisplay>())
				{
					digits.UnionWith(number.digits);
					ShadowNumberDisplay shadow = number as ShadowNumberDisplay;
					if (shadow != null)
					{
						digits.UnionWith(shadow.shadowDigits);
					}
				}
			}
			foreach (GameObject go in Simulation.GameObjects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (GUITexture image in go.GetComponents<GUITexture>())
				{
					if (image.enabled)
					{
						sb.AppendLine("image " + go.name + ": " + (image.texture != null ? image.texture.name : ""));
					}
				}
				foreach (GUIText text in go.GetComponents<GUIText>())
				{
					if (text.enabled)
					{
						sb.AppendLine("text " + go.name + ": " + text.text);
					}
				}
				foreach (SpriteRoot sprite in go.GetComponents<SpriteRoot>())
				{
					if (sprite.IsDrawn && !digits.Contains(sprite))
					{
						sb.AppendLine("sprite " + PathOf(go) + (sprite.PlayingAnim >= 0 ? " (anim " + sprite.PlayingAnim + ")" : "") + Turned(go) + At(go));
					}
				}
				TextMesh mesh = go.GetComponent<TextMesh>();
				if (mesh != null && mesh.renderer.enabled && !string.IsNullOrEmpty(mesh.text))
				{
					sb.AppendLine("text " + PathOf(go) + At(go) + ": " + mesh.text.Replace("\n", " / "));
				}
				AudioSource audio = go.GetComponent<AudioSource>();
				if (audio != null && audio.isPlaying)
				{
					sb.AppendLine("sound " + PathOf(go) + ": playing");
				}
				NumberDisplay number = go.GetComponent<NumberDisplay>();
				if (number != null && number.enabled && number.Visible)
				{
					ShadowNumberDisplay shadow = number as ShadowNumberDisplay;
					sb.AppendLine("number " + PathOf(go) + At(go) + ": " + number.Value + (shadow != null && shadow.ShadowEnabled ? " (glow)" : ""));
				}
			}
			foreach (Simulation.GuiItem item in Simulation.GuiRecord)
			{
				string what = item.Kind == "Texture" ? (item.Texture != null ? item.Texture.name : "") : item.Text;
				if (!string.IsNullOrEmpty(what))
				{
					sb.AppendLine("gui " + item.Kind.ToLowerInvariant() + ": " + what);
				}
				else if (item.Kind == "Box")
				{
					sb.AppendLine("gui box @" + item.Rect.x + "," + item.Rect.y + " " + item.Rect.width + "x" + item.Rect.height);
				}
			}
			foreach (string line in SDCActivity._Instance.Screen)
			{
				sb.AppendLine("web: " + line);
			}
			return sb.ToString();
		}

		// The object's scale and turn when it has them.
		private static string Turned(GameObject go)
		{
			Vector3 scale = go.transform.lossyScale;
			float turn = go.transform.rotation.eulerAngles.z;
			return (scale.x != 1 || scale.y != 1 ? " (scale " + Math.Round(scale.x, 2) + ")" : "") + (turn != 0 ? " (turned " + Math.Round(turn) + ")" : "");
		}

		// Where the object is on screen, in pixels from the top left.
		private static string At(GameObject go)
		{
			Vector3 p = go.transform.position;
			return " @" + Math.Round(UnityEngine.Screen.width / 2f + p.x) + "," + Math.Round(UnityEngine.Screen.height / 2f - p.y);
		}

		// The object's name with those of its parents below the root (the state or the camera).
		private static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null && t.parent != null; t = t.parent)
			{
				path = t.name + "/" + path;
			}
			return path;
		}

		// Touches the centre of the touch bounds of the active object of that name (false when there is none).
		public static bool Tap(string name)
		{
			if (!Hold(name))
			{
				return false;
			}
			Release();
			return true;
		}

		// Puts a finger down on the centre of the touch bounds of the active object of that name and keeps it there.
		public static bool Hold(string name)
		{
			foreach (GameObject go in Simulation.GameObjects)
			{
				TouchObject touch = go.activeInHierarchy && go.name == name ? go.GetComponent<TouchObject>() : null;
				if (touch != null)
				{
					Hold(touch.TouchBounds.x + touch.TouchBounds.width / 2, touch.TouchBounds.y + touch.TouchBounds.height / 2);
					return true;
				}
			}
			return false;
		}

		// Touches a screen point, with the origin at the top left as in touch bounds: down, then up.
		public static void Tap(float x, float y)
		{
			Hold(x, y);
			Release();
		}

		// Puts a finger down on a screen point (top-left origin) and keeps it there.
		public static void Hold(float x, float y)
		{
			Simulation.TouchDown(0, x, Simulation.ScreenHeight - y);
			Simulation.Run(0.1f);
		}

		public static void Release()
		{
			Simulation.TouchUp(0);
			Simulation.Run(0.1f);
		}

		// Drags a finger from one screen point to another (top-left origin) over ten frames, then lifts it.
		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Simulation.TouchDown(0, x1, Simulation.ScreenHeight - y1);
			Simulation.Step();
			for (int i = 1; i <= 10; i++)
			{
				Simulation.TouchMove(0, x1 + (x2 - x1) * i / 10f, Simulation.ScreenHeight - (y1 + (y2 - y1) * i / 10f));
				Simulation.Step();
			}
			Simulation.TouchUp(0);
			Simulation.Run(0.1f);
		}

		// Presses a button of the web view when it shows one of that label, else a GUI button.
		public static void Press(string label)
		{
			if (!SDCActivity._Instance.Press(label))
			{
				Simulation.PressButton(label);
			}
			Simulation.Run(0.1f);
		}

		public static void Back()
		{
			Simulation.PressKey(KeyCode.Escape);
			Simulation.Run(0.1f);
		}
	}
}
