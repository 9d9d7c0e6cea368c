/*
 * Shows a text label configured from XML in a TextMesh that Awake fetches from the required
 * components. LoadConfig copies the inner text of the single "version" element into the mesh. It
 * optionally tints the label from a hex "color" attribute, dispatches LOADED, and then runs the
 * base configuration.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;

using UnityEngine;

[RequireComponent(typeof(MeshRenderer)), RequireComponent(typeof(TextMesh))]
public class Versionbug : DisplayElement
{
    private static readonly string XML_NODE_VERSION = "version";
    private static readonly string XML_ATTRIBUTE_COLOR = "color";

    private TextMesh mText;

    public Versionbug()
    {
    }

    #region Support Properties
    
    private TextMesh Text
    {
        get { return this.mText; }
        set { this.mText = value; }
    }

    #endregion

    protected override void Awake()
    {
        base.Awake();

        this.Text = this.GameObject.GetComponent(typeof(TextMesh)) as TextMesh;
    }

    public override IEnumerator LoadConfig(XmlNode node)
    {
        if (node == null)
        {
            throw new InvalidOperationException("Xml node cannot be null.");
        }

        if (node == null || node.NodeType != XmlNodeType.Element)
        {
            throw new XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
        }

        if (!node.HasChildNodes)
        {
            throw new XmlException("Unable to find exspected child nodes in node \"" + node.Name + "\".");
        }

        XmlElement element = node as XmlElement;
        XmlNodeList versions = element.GetElementsByTagName(XML_NODE_VERSION);
        // A missing or repeated version element anywhere under the node throws an exception.
        if (versions.Count != 1)
        {
            throw new XmlException("Unable to find exspected child node named \"" + XML_NODE_VERSION + "\" in node \"" + node.Name  + "\".");
        }
        XmlElement eVersion = versions[0] as XmlElement;
        this.Text.text = eVersion.InnerText;

        if (eVersion.HasAttribute(XML_ATTRIBUTE_COLOR))
        {
            string color = eVersion.GetAttribute(XML_ATTRIBUTE_COLOR);
            // HexNumber parsing rejects a "0x" prefix, so the prefix is stripped first. Text that
            // is not valid hex makes int.Parse throw.
            color = color.Replace("0x", string.Empty);

            int colori = int.Parse(color, NumberStyles.HexNumber);
            Color col = new Color();
            // Each byte is scaled to 0–1, and bits above the low 24 are ignored. For example,
            // "0xFF8000" gives r 1, g 128/255 ≈ 0.50 and b 0, with alpha fixed at 1.
            col.r = ((colori & 0xFF0000) >> 16)/ 255f;
            col.g = ((colori & 0x00FF00) >> 8) / 255f;
            col.b = (colori & 0x0000FF) / 255f;
            col.a = 1f;

            this.Text.renderer.material.SetColor("_Color", col);
        }
        
        // LOADED is dispatched before the base configuration runs.
        this.DispatchEvent(new DisplayEvent(DisplayEventTypes.LOADED));
        yield return StartCoroutine(base.LoadConfig(node));
    }
}
