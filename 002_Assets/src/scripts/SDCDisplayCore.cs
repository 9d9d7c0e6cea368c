using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

public class SDCDisplayCore : ElreviaDisplayCore {

    protected static readonly string XML_NODE_PARAM = "param";

    protected static readonly string XML_ATTRIBUTE_NAME = "name";
    protected static readonly string XML_ATTRIBUTE_VALUE = "value";
    
    /// <summary>
    /// Loads element data for Unity3D asset loading.
    /// </summary>
    /// <param description="node">Xml node to load data from.</param>
    public override IEnumerator LoadConfig(XmlNode node) {
        // Error checking.
        if (node == null) throw new InvalidOperationException("Xml node cannot be null.");
        // Because this is an iterator, these checks run on the coroutine's first step, not at the
        // moment LoadConfig is called. The node must be an element with at least one child before
        // the base loader runs.
        if (node.NodeType != XmlNodeType.Element) {
            throw new XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
        }
        if (!node.HasChildNodes) throw new XmlException("Unable to find exspected child nodes in node \"" + node.Name + "\".");
        
        // Load config for parent.
        yield return (SingletonMonoBehaviour<AssetLoader>.Instance).StartCoroutine(base.LoadConfig(node));
    }
}
