using UnityEngine;
using System.Collections;
using System.Xml;

// An object that the layout pass places from its layout node.
public interface ILayoutObject
{
	IEnumerator LoadLayout(XmlElement node);
};
