using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

// Lays the display objects under a parent out in one column, top to bottom, centred, with equal space between them.
// The layout XML lists them in order, each as a child element whose "id" names the object; that element is also the
// object's layout node (ILayoutObject.LoadLayout).
public class LinearLayout
{
	private static readonly string XML_ATTRIBUTE_ID = "id";

	private Transform mParent;
	private List<IDisplayObject2D> mItems;

	public LinearLayout(Transform parent)
	{
		Parent = parent;
		Items = new List<IDisplayObject2D>();
	}

	private Transform Parent
	{
		get { return mParent; }
		set { mParent = value; }
	}

	private List<IDisplayObject2D> Items
	{
		get { return mItems; }
		set { mItems = value; }
	}

	public IEnumerator Load(XmlElement layoutRoot)
	{
		foreach (XmlNode node in layoutRoot.ChildNodes)
		{
			XmlElement element = node as XmlElement;
			if (element == null || !element.HasAttribute(XML_ATTRIBUTE_ID))
			{
				continue;
			}
			Transform target = FindDescendant(Parent, element.GetAttribute(XML_ATTRIBUTE_ID));
			if (target == null)
			{
				Debug.LogError("LinearLayout: no object named " + element.GetAttribute(XML_ATTRIBUTE_ID));
				continue;
			}
			ILayoutObject layoutObject = target.GetComponent(typeof(ILayoutObject)) as ILayoutObject;
			if (layoutObject != null)
			{
				yield return AssetLoader.Instance.StartCoroutine(layoutObject.LoadLayout(element));
			}
			IDisplayObject2D item = target.GetComponent(typeof(IDisplayObject2D)) as IDisplayObject2D;
			if (item != null)
			{
				Items.Add(item);
			}
		}
	}

	public void Layout(int width, int height)
	{
		float total = 0;
		foreach (IDisplayObject2D item in Items)
		{
			total += item.Height;
		}
		float gap = (height - total) / (Items.Count + 1);
		float top = height / 2f - gap;
		foreach (IDisplayObject2D item in Items)
		{
			item.X = 0;
			item.Y = top - item.Height / 2f;
			top -= item.Height + gap;
		}
	}

	private static Transform FindDescendant(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindDescendant(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
