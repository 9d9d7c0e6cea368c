/*
 * Holds one layout entry read from an XML element: the bundle and asset names, plus the width and
 * height ranges that the layout accepts. All values are parsed once in the constructor and are
 * read-only afterwards.
 */
using System.Xml;

public class SupportedLayout
{
	public SupportedLayout(XmlElement layout)
	{
		ParseXML(layout);
	}
	private static readonly string XML_ATTRIBUTE_BUNDLE = "bundle";
	private static readonly string XML_ATTRIBUTE_ASSET = "asset";
	private static readonly string XML_ATTRIBUTE_WIDTH = "width";
	private static readonly string XML_ATTRIBUTE_WIDTH_MAX = "widthMax";
	private static readonly string XML_ATTRIBUTE_HEIGHT = "height";
	private static readonly string XML_ATTRIBUTE_HEIGHT_MAX = "heightMax";

	private string mAssetBundle;
	private string mAsset;

	private int mWidth;
	private int mWidthMax;
	private int mHeight;
	private int mHeightMax;
	public string AssetBundle
	{
		get { return mAssetBundle; }
		private set { mAssetBundle = value; }
	}
	public string Asset
	{
		get { return mAsset; }
		private set { mAsset = value; }
	}

	public int Width
	{
		get { return mWidth; }
		private set { mWidth = value; }
	}
	public int WidthMax
	{
		get { return mWidthMax; }
		private set { mWidthMax = value; }
	}
	public int Height
	{
		get { return mHeight; }
		private set { mHeight = value; }
	}
	public int HeightMax
	{
		get { return mHeightMax; }
		private set { mHeightMax = value; }
	}
	/// <summary>
	/// Width must equal Width, or lie strictly between Width and WidthMax. Height must equal
	/// Height, or satisfy Height &lt;= height &lt; HeightMax. Example with Width=1024,
	/// WidthMax=1280, Height=768, HeightMax=800: 1024x768 passes, 1100x790 passes, and 1280x768
	/// fails because WidthMax is excluded.
	/// </summary>
	public bool SupportsResolution(int width, int height)
	{
		return ((width == Width) || (width > Width && width < WidthMax)) &&
			   ((height == Height) || (height >= Height && height < HeightMax));
	}
	private void ParseXML(XmlElement layout)
	{
		// A missing size attribute, or one that int.TryParse rejects, leaves its value at 0. If
		// WidthMax is 0, only an exact width match can succeed.
		int width = 0;
		int widthMax = 0;
		int height = 0;
		int heightMax = 0;
		AssetBundle = layout.GetAttribute(XML_ATTRIBUTE_BUNDLE);
		Asset = layout.GetAttribute(XML_ATTRIBUTE_ASSET);
		if (layout.HasAttribute(XML_ATTRIBUTE_WIDTH))
		{
			int.TryParse(layout.GetAttribute(XML_ATTRIBUTE_WIDTH), out width);
			Width = width;
		}
		if (layout.HasAttribute(XML_ATTRIBUTE_WIDTH_MAX))
		{
			int.TryParse(layout.GetAttribute(XML_ATTRIBUTE_WIDTH_MAX), out widthMax);
			WidthMax = widthMax;
		}
		if (layout.HasAttribute(XML_ATTRIBUTE_HEIGHT))
		{
			int.TryParse(layout.GetAttribute(XML_ATTRIBUTE_HEIGHT), out height);
			Height = height;
		}
		if (layout.HasAttribute(XML_ATTRIBUTE_HEIGHT_MAX))
		{
			int.TryParse(layout.GetAttribute(XML_ATTRIBUTE_HEIGHT_MAX), out heightMax);
			HeightMax = heightMax;
		}
	}
	/// <summary>
	/// Only the bundle and asset attributes are required. The size attributes are optional and
	/// default to 0.
	/// </summary>
	public static bool IsLayout(XmlNode node)
	{
		if (node.NodeType != XmlNodeType.Element)
		{
			return false;
		}
		XmlElement element = node as XmlElement;
		if (!element.HasAttribute(XML_ATTRIBUTE_BUNDLE))
		{
			return false;
		}
		if (!element.HasAttribute(XML_ATTRIBUTE_ASSET))
		{
			return false;
		}
		return true;
	}
}
