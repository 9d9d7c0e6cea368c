/*
 * Reads the supported screen layouts from an XML text asset once, when the manager is constructed.
 * It then answers whether a given width and height fits any of them. Layouts are checked in
 * document order, and the first match wins.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class ElreviaLayoutManager
{
	public ElreviaLayoutManager(TextAsset xml)
	{
		// The list must exist before LoadLayouts runs, because LoadLayouts only appends to it.
		Layouts = new List<SupportedLayout>();
		LoadLayouts(xml);
	}
	private static readonly string XML_NODE_LAYOUT = "SupportedLayout";
	
	private List<SupportedLayout> mLayouts;
	private List<SupportedLayout> Layouts
	{
		get { return mLayouts; }
		set { mLayouts = value; }
	}
	public bool HasLayout(int width, int height)
	{
		foreach (SupportedLayout layout in Layouts)
		{
			if (layout.SupportsResolution(width, height))
			{
				return true;
			}
		}
		return false;
	}
	public SupportedLayout GetSupportedLayout(int width, int height)
	{
		foreach (SupportedLayout layout in Layouts)
		{
			if (layout.SupportsResolution(width, height))
			{
				return layout;
			}
		}
		// Also reached when the XML held no usable layout elements.
		return null;
	}
	private void LoadLayouts(TextAsset asset)
	{
		XmlDocument document = new XmlDocument();
		// With the resolver set to null, the parser does not fetch any external DTD or entity that
		// the XML refers to.
		document.XmlResolver = null;
		document.LoadXml(asset.text);
		XmlElement root = document.DocumentElement;
		// GetElementsByTagName matches at any depth below the root, not just direct children.
		XmlNodeList layouts = root.GetElementsByTagName(XML_NODE_LAYOUT);
		foreach (XmlNode node in layouts)
		{
			if (SupportedLayout.IsLayout(node))
			{
				Layouts.Add(new SupportedLayout(node as XmlElement));
			}
		}
	}
}
