// Part of the Unity engine stand-in: AssetBundle, read from a stand-in bundle file (XML text) instead of Unity's binary format.
//
// Bundle file format (the whole file is one XML document):
//
//   <AssetBundle>
//     <TextAsset name="layouts"><![CDATA[ ...any text... ]]></TextAsset>
//     <Texture2D name="logo" width="480" height="200"/>          a blank placeholder image
//     <AudioClip name="theme" length="30" frequency="44100"/>    a silent placeholder clip
//     <AnimationClip name="glimmer" length="1"/>                 an animation that only has a length
//     <GUISkin name="skin" styles="Overlay,Title"/>              a GUI skin with those custom styles
//     <GameObject name="MainMenuState" active="true" layer="0" tag="Untagged"
//                 localPosition="0,0,0" localScale="1,1,1" localEulerAngles="0,0,0">   a prefab
//       <Component type="MainMenuState" enabled="true">       class name: global namespace, any loaded assembly, or UnityEngine
//         <m_Speed>1.5</m_Speed>                              a serialized field: number, bool, string, enum name
//         <touchBounds>0,0,100,40</touchBounds>               Vector2 "x,y", Vector3 "x,y,z", Rect "x,y,w,h", Color "r,g,b[,a]"
//         <m_Button ref="Buttons/Play"/>                      a GameObject or component (of the field's type) in this prefab, by path from the root ("." = root)
//         <m_Logo asset="logo"/>                              another asset of this bundle (a prefab's root, or a component of it)
//         <m_Names><item>a</item><item>b</item></m_Names>     an array or List: one child element per entry
//         <m_Config><speed>2</speed></m_Config>               a [Serializable] class: its fields as child elements
//         <m_Other null="true"/>                              null
//       </Component>
//       <GameObject name="Buttons"> ... </GameObject>        children
//     </GameObject>
//   </AssetBundle>
//
// A reference to an asset the bundle does not hold gives a blank placeholder when the field is a Texture, Texture2D,
// AudioClip or TextAsset (missing art), otherwise null. A prefab is built as a template, as Unity prefab assets are:
// its scripts get no Awake/Start/Update; Object.Instantiate makes the live copy. A component added by [RequireComponent]
// is the one a later <Component> element of the same type fills in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		private Dictionary<string, XmlElement> m_Entries = new Dictionary<string, XmlElement>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		private AssetBundle()
		{
		}

		internal static AssetBundle Read(string xml, string source)
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.LoadXml(xml);
			}
			catch (XmlException e)
			{
				Debug.LogError("The AssetBundle '" + source + "' can't be loaded because it is not a valid bundle file: " + e.Message);
				return null;
			}
			AssetBundle bundle = new AssetBundle { name = source };
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				XmlElement e = node as XmlElement;
				if (e != null)
				{
					bundle.m_Entries[e.GetAttribute("name")] = e;
				}
			}
			return bundle;
		}

		/// The asset of that name (a prefab's root GameObject, a TextAsset, a Texture2D, an AudioClip), or null.
		public Object Load(string name)
		{
			Object asset;
			if (m_Loaded.TryGetValue(name, out asset))
			{
				return asset;
			}
			XmlElement e;
			if (!m_Entries.TryGetValue(name, out e))
			{
				return null;
			}
			switch (e.Name)
			{
				case "TextAsset":
					asset = new TextAsset { name = e.GetAttribute("name"), m_Text = e.InnerText };
					break;
				case "Texture2D":
					asset = new Texture2D(IntAttr(e, "width", 64), IntAttr(e, "height", 64)) { name = e.GetAttribute("name") };
					break;
				case "AudioClip":
					AudioClip clip = new AudioClip { name = e.GetAttribute("name") };
					clip.m_Length = e.HasAttribute("length") ? float.Parse(e.GetAttribute("length"), CultureInfo.InvariantCulture) : 0;
					asset = clip;
					break;
				case "GUISkin":
					List<GUIStyle> styles = new List<GUIStyle>();
					foreach (string styleName in e.GetAttribute("styles").Split(','))
					{
						styles.Add(new GUIStyle { name = styleName.Trim() });
					}
					asset = new GUISkin { name = e.GetAttribute("name"), customStyles = styles.ToArray() };
					break;
				case "AnimationClip":
					AnimationClip animation = new AnimationClip { name = e.GetAttribute("name") };
					animation.m_Length = e.HasAttribute("length") ? float.Parse(e.GetAttribute("length"), CultureInfo.InvariantCulture) : 0;
					asset = animation;
					break;
				case "GameObject":
					PrefabReader reader = new PrefabReader(this);
					asset = reader.BuildTree(e, null);
					m_Loaded[name] = asset;
					reader.SetFields();
					return asset;
				default:
					Debug.LogError("Unknown asset kind <" + e.Name + "> in bundle " + this.name);
					return null;
			}
			m_Loaded[name] = asset;
			return asset;
		}

		/// Builds a prefab template (no Awake until instantiated) from a <GameObject> element of the bundle format.
		public static GameObject BuildPrefab(XmlElement element)
		{
			PrefabReader reader = new PrefabReader(null);
			GameObject root = reader.BuildTree(element, null);
			reader.SetFields();
			return root;
		}

		private static int IntAttr(XmlElement e, string attr, int fallback)
		{
			return e.HasAttribute(attr) ? int.Parse(e.GetAttribute(attr), CultureInfo.InvariantCulture) : fallback;
		}

		private sealed class PrefabReader
		{
			private static Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
			private AssetBundle m_Bundle;
			private GameObject m_Root;
			private List<KeyValuePair<Component, XmlElement>> m_Pending = new List<KeyValuePair<Component, XmlElement>>();

			internal PrefabReader(AssetBundle bundle)
			{
				m_Bundle = bundle;
			}

			internal GameObject BuildTree(XmlElement e, Transform parent)
			{
				bool wasBuilding = Engine.BuildingTemplate;
				Engine.BuildingTemplate = true;
				try
				{
					return Build(e, parent);
				}
				finally
				{
					Engine.BuildingTemplate = wasBuilding;
				}
			}

			private GameObject Build(XmlElement e, Transform parent)
			{
				GameObject go = new GameObject(e.GetAttribute("name"));
				if (m_Root == null)
				{
					m_Root = go;
				}
				go.m_ActiveSelf = !e.HasAttribute("active") || ParseBool(e.GetAttribute("active"));
				if (e.HasAttribute("layer"))
				{
					go.layer = int.Parse(e.GetAttribute("layer"), CultureInfo.InvariantCulture);
				}
				if (e.HasAttribute("tag"))
				{
					go.tag = e.GetAttribute("tag");
				}
				if (e.HasAttribute("localPosition"))
				{
					go.transform.localPosition = (Vector3)ParseText(e.GetAttribute("localPosition"), typeof(Vector3));
				}
				if (e.HasAttribute("localScale"))
				{
					go.transform.localScale = (Vector3)ParseText(e.GetAttribute("localScale"), typeof(Vector3));
				}
				if (e.HasAttribute("localEulerAngles"))
				{
					go.transform.localRotation = Quaternion.Euler((Vector3)ParseText(e.GetAttribute("localEulerAngles"), typeof(Vector3)));
				}
				go.transform.SetParentInternal(parent);
				HashSet<Component> claimed = new HashSet<Component>();
				foreach (XmlNode node in e.ChildNodes)
				{
					XmlElement child = node as XmlElement;
					if (child == null || child.Name != "Component")
					{
						continue;
					}
					Type type = FindType(child.GetAttribute("type"));
					if (type == null)
					{
						Debug.LogError("Prefab " + m_Root.name + ": unknown component class '" + child.GetAttribute("type") + "'");
						continue;
					}
					Component c = null;
					foreach (Component existing in go.m_Components)
					{
						if (existing.GetType() == type && !claimed.Contains(existing))
						{
							c = existing;
							break;
						}
					}
					c = c ?? go.AddComponent(type);
					if (c == null)
					{
						continue;
					}
					claimed.Add(c);
					if (child.HasAttribute("enabled") && c is Behaviour)
					{
						((Behaviour)c).enabled = ParseBool(child.GetAttribute("enabled"));
					}
					m_Pending.Add(new KeyValuePair<Component, XmlElement>(c, child));
				}
				foreach (XmlNode node in e.ChildNodes)
				{
					XmlElement child = node as XmlElement;
					if (child != null && child.Name == "GameObject")
					{
						Build(child, go.transform);
					}
				}
				return go;
			}

			internal void SetFields()
			{
				foreach (KeyValuePair<Component, XmlElement> pair in m_Pending)
				{
					SetFields(pair.Key, pair.Value);
				}
			}

			private void SetFields(object target, XmlElement e)
			{
				List<FieldInfo> fields = Cloner.SerializedFields(target.GetType());
				foreach (XmlNode node in e.ChildNodes)
				{
					XmlElement fe = node as XmlElement;
					if (fe == null)
					{
						continue;
					}
					FieldInfo field = fields.Find(f => f.Name == fe.Name);
					if (field == null)
					{
						Debug.LogWarning("Prefab " + m_Root.name + ": " + target.GetType().Name + " has no serialized field '" + fe.Name + "'");
						continue;
					}
					try
					{
						field.SetValue(target, ParseValue(fe, field.FieldType));
					}
					catch (Exception ex)
					{
						Debug.LogError("Prefab " + m_Root.name + ": bad value for " + target.GetType().Name + "." + fe.Name + ": " + ex.Message);
					}
				}
			}

			private object ParseValue(XmlElement e, Type type)
			{
				if (e.GetAttribute("null") == "true")
				{
					return null;
				}
				if (typeof(Object).IsAssignableFrom(type))
				{
					return ParseReference(e, type);
				}
				if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
				{
					Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
					foreach (XmlNode node in e.ChildNodes)
					{
						if (node is XmlElement)
						{
							items.Add(ParseValue((XmlElement)node, elementType));
						}
					}
					if (!type.IsArray)
					{
						return items;
					}
					Array array = Array.CreateInstance(elementType, items.Count);
					items.CopyTo(array, 0);
					return array;
				}
				if (type == typeof(string) || type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Namespace == "UnityEngine"))
				{
					return ParseText(type == typeof(string) ? e.InnerText : e.InnerText.Trim(), type);
				}
				object nested = Activator.CreateInstance(type, true);
				SetFields(nested, e);
				return nested;
			}

			private Object ParseReference(XmlElement e, Type type)
			{
				Object found = null;
				if (e.HasAttribute("ref"))
				{
					string path = e.GetAttribute("ref");
					Transform t = path == "" || path == "." ? m_Root.transform : m_Root.transform.Find(path);
					if (t == null)
					{
						Debug.LogWarning("Prefab " + m_Root.name + ": no object at path '" + path + "'");
						return null;
					}
					found = t.gameObject;
				}
				else if (e.HasAttribute("asset"))
				{
					string assetName = e.GetAttribute("asset");
					found = m_Bundle != null ? m_Bundle.Load(assetName) : null;
					if (found == null)
					{
						found = Placeholder(assetName, type);
						if (found == null)
						{
							Debug.LogWarning("Prefab " + m_Root.name + ": no asset '" + assetName + "'");
						}
						return found;
					}
				}
				else
				{
					return null;
				}
				GameObject go = found as GameObject;
				if (go != null && type != typeof(GameObject) && type != typeof(Object))
				{
					return go.GetComponent(type) as Object;
				}
				return type.IsInstanceOfType(found) ? found : null;
			}

			private static Object Placeholder(string name, Type type)
			{
				if (type == typeof(Texture) || type == typeof(Texture2D))
				{
					return new Texture2D(64, 64) { name = name };
				}
				if (type == typeof(AudioClip))
				{
					return new AudioClip { name = name };
				}
				if (type == typeof(TextAsset))
				{
					return new TextAsset { name = name };
				}
				return null;
			}

			private static object ParseText(string text, Type type)
			{
				if (type == typeof(string))
				{
					return text;
				}
				if (type == typeof(bool))
				{
					return ParseBool(text);
				}
				if (type.IsEnum)
				{
					return Enum.Parse(type, text, true);
				}
				if (type == typeof(LayerMask))
				{
					return (LayerMask)int.Parse(text, CultureInfo.InvariantCulture);
				}
				if (type.IsPrimitive)
				{
					return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
				}
				string[] parts = text.Split(',');
				float[] n = new float[parts.Length];
				for (int i = 0; i < parts.Length; i++)
				{
					n[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
				}
				if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
				if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
				if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
				if (type == typeof(Quaternion)) return n.Length == 4 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(n[0], n[1], n[2]);
				throw new NotSupportedException("no text form for " + type.Name);
			}

			private static bool ParseBool(string text)
			{
				text = text.Trim();
				return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
			}

			private static Type FindType(string name)
			{
				Type found;
				if (s_Types.TryGetValue(name, out found) && found != null)
				{
					return found;
				}
				List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
				try
				{
					assemblies.Add(Assembly.Load("Assembly-CSharp"));
				}
				catch (Exception)
				{
				}
				foreach (Assembly asm in assemblies)
				{
					found = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
					if (found != null && typeof(Component).IsAssignableFrom(found))
					{
						break;
					}
					found = null;
				}
				s_Types[name] = found;
				return found;
			}
		}
	}
}
