using UnityEngine;
using System.Xml;

[RequireComponent(typeof(Sprite2D))]
internal class ElreviaPowerUpSlot : MonoBehaviour, IDisplayObject2D
{
	protected static readonly string XML_NODE_TITLE = "title";
	protected static readonly string XML_NODE_DESCRIPTION = "description";
	protected static readonly string XML_ATTRIBUTE_COLOR = "color";

	public Text2D m_Title;
	public Text2D m_Desciption;
	
	private Text2D Title { get { return m_Title; } }
	private Text2D Desciption { get { return m_Desciption; } }
	private Sprite2D Background { get; set; }
	private BubbleIcon BubbleIcon { get; set; }
	
	
	/// <summary>
	/// Gets the game object.
	/// </summary>
	/// <value>The game object.</value>
	public GameObject GameObject { get; private set; }
	
	
	/// <summary>
	/// Gets the transform.
	/// </summary>
	/// <value>The transform.</value>
	public Transform Transform { get; private set; }
	
	
	
	/// <summary>
	/// Caches references to this object's components.
	/// </summary>
	protected void Awake()
	{
		// BubbleIcon stays null until LoadConfig finds both a title and a description. Visible
		// dereferences it, so Visible must not be used before then.
		GameObject = gameObject;
		Transform = transform;
		Background = GetComponent<Sprite2D>();
		
		BubbleIcon = null;
	}
	
	
	/// <summary>
	/// Gets or sets the X position of this instance.
	/// </summary>
	/// <value>The X position.</value>
	public float X
	{
		// Unlike the other slots, X and Y move this object's own transform, which is also the
		// icon's parent.
		get{ return Transform.localPosition.x; }
		set
		{ 
			Vector3 position = Transform.localPosition;
			position.x = value;
			Transform.localPosition = position;
		}
	}
	
	
	/// <summary>
	/// Gets or sets the Y position of this instance.
	/// </summary>
	/// <value>The Y position.</value>
	public float Y
	{
		get{ return Transform.localPosition.y; }
		set
		{ 
			Vector3 position = Transform.localPosition;
			position.y = value;
			Transform.localPosition = position;
		}
	}
	
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="ElreviaPowerUpSlot"/> can set its width.
	/// </summary>
	/// <value><c>true</c> if can set width; otherwise, <c>false</c>.</value>
	public bool CanSetWidth
	{
		get { return false; }
	}

	/// <summary>
	/// Gets or sets the width of this instance.
	/// </summary>
	/// <value>The width.</value>
	public float Width
	{
		get { return Background.Width; }
		set { throw new System.NotSupportedException(); }
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="ElreviaPowerUpSlot"/> can set its height.
	/// </summary>
	/// <value><c>true</c> if can set height; otherwise, <c>false</c>.</value>
	public bool CanSetHeight
	{
		get { return false; }
	}

	/// <summary>
	/// Gets or sets the height of this instance.
	/// </summary>
	/// <value>The height.</value>
	public float Height
	{
		get { return Background.Height; }
		set { throw new System.NotSupportedException(); }
	}

	/// <summary>
	/// The getter reports only the icon's state, while the setter applies to icon, title,
	/// description and background together.
	/// </summary>
	public bool Visible
	{
		get { return BubbleIcon.Visible; }
		set {
			BubbleIcon.Visible = value;
			Title.Visible = value;
			Desciption.Visible = value;
			Background.Visible = value;
		}
	}
	
	/// <summary>
	/// Layout specified width and height.
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public void Layout(int width, int height)
	{
		throw new System.NotSupportedException();
	}
	
	
	/// <summary>
	/// Configures the power up slot.
	/// </summary>
	/// <param name="iconPrefab">Icon prefab.</param>
	/// <param name="param">Parameter.</param>
	public void LoadConfig(GameObject iconPrefab, XmlElement param)
	{
		// GetElementsByTagName searches all descendants, not only direct children, and only the
		// first match of each name is used.
		XmlNodeList 	titleNodes = param.GetElementsByTagName(XML_NODE_TITLE);
		XmlNodeList 	descNodes = param.GetElementsByTagName(XML_NODE_DESCRIPTION);
		
		// With either element missing the slot is left unconfigured: no icon is created and its
		// visibility is unchanged.
		if ((titleNodes.Count < 1) || (descNodes.Count < 1))
		{
			return;
		}
		
		XmlElement titleElement = titleNodes[0] as XmlElement;
		XmlElement descElement = descNodes[0] as XmlElement;
		
		string title = titleElement.InnerText;
		string description = descElement.InnerText;

		Configure(iconPrefab, title, description);
	}
	
	private void Configure(GameObject iconPrefab, string title, string description)
	{
		// Each call creates a new icon under this transform, so configuring twice leaves two icons
		// with only the latest referenced.
		GameObject obj = Instantiate(iconPrefab) as GameObject;
		obj.name = "icon";
		
		BubbleIcon = obj.GetComponent(typeof(BubbleIcon)) as BubbleIcon;
		BubbleIcon.Transform.parent = Transform;
		
		// Reformat some text to make it prettyier.
		title = title.Trim(new char[]{'\n','\t',' '});
		description = description.Trim(new char[]{'\n','\t',' '});
		
		Title.Label = title;
		// Puts the icon's left edge 5 units inside the slot's left edge. With Width 200 and an
		// icon 40 wide, X = -100 + 5 + 20 = -75.
		BubbleIcon.X = -Width / 2 + 5 + (BubbleIcon.Width / 2);
		// Room for the description from its own X to 5 units inside the right edge. With Width 200
		// and description X -20, actual = |-20 - 95| = 115.
		float actual = Mathf.Abs(Desciption.X - ((Width / 2) - 5));
		
		// This is a word wrap. The text is measured one more word at a time, and when the prefix
		// renders wider than actual, the space before the last word becomes a newline and
		// measuring resumes from there. Words are never split, so a single word wider than actual
		// keeps its own line. For "aa bb cc" where only "aa bb" fits, the result is "aa bb\ncc".
		int offset = 0;
		int positon = 0;
		while (offset >= 0 && offset < description.Length)
		{
			positon = offset;
			offset = description.IndexOf(" ", offset + 1);
			if (offset < 0) 
			{
				offset = description.Length;
			}
			
			if (offset > -1) 
			{
				Desciption.Text.text = description.Substring(0, offset);
				if (Desciption.Text.renderer.bounds.size.x > actual && description[positon] == ' ') 
				{
					description = description.Remove(positon, 1);
					description = description.Insert(positon, "\n");
					offset = positon;
				}
			}
		}
		// Desciption.Text.text was left holding the last measured prefix, and the wrapped text is
		// applied here.
		Desciption.Label = description;
		
		// A configured slot starts hidden until the caller shows it.
		Visible = false;
	}
}
