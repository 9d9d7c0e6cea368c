/*
 * Plugin whose only effects are showing a bubble icon with a tooltip and setting
 * DevilCherub.KILL_DEVILS. Awake builds the tooltip and bubble only when both prefabs are
 * assigned. It wires the bubble's ACTIVATED and UP events to show and hide the tooltip, then
 * disables the component until configuration finishes. LoadConfig reads only the "tooltip" param.
 * SetSpriteManager registers the bubble sprite and waits for the tooltip to register its own.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class DevilProt : MonoEventDispatcher, IPlugin, ISpriteManaged
{
protected static readonly string XML_NODE_PARAM = "param";
protected static readonly string XML_ATTRIBUTE_NAME = "name";
protected static readonly string XML_ATTRIBUTE_VALUE = "value";

public BubbleIcon bubbleIconPrefab;
public Tooltip tooltipPrefab;

private Tooltip mTooltip;

private BubbleIcon BubbleIconPrefab
{
    get { return bubbleIconPrefab; }
    set { bubbleIconPrefab = value; }
}

private Tooltip TooltipPrefab
{
    get { return tooltipPrefab; }
    set { tooltipPrefab = value; }
}

private Tooltip Tooltip
{
    get { return mTooltip; }
    set { mTooltip = value; }
}

// bubble icon prefab
private BubbleIcon mBubbleIcon;

private BubbleIcon BubbleIcon
{
    get { return mBubbleIcon; }
    set { mBubbleIcon = value; }
}

#region Unity Overrides

protected override void Awake()
{
    base.Awake();
    // make sure that the prefab behaviors were added from the inspector
    if (TooltipPrefab != null && BubbleIconPrefab != null) {
        // instantiate the tooltip prefab
        Tooltip = Instantiate(TooltipPrefab) as Tooltip;
        // the name should be what our xml node is so we don't need to IssuePluginInfo in LoadConfig. this seems more efficient that way.
        Tooltip.Transform.parent = Transform;
        Tooltip.name = "tooltip";
        Tooltip.Hide();
        BubbleIcon = Instantiate(BubbleIconPrefab) as BubbleIcon;
        BubbleIcon.Transform.parent = Transform;
        BubbleIcon.AddEventListener(ButtonEventTypes.ACTIVATED, ShowTooltip);
        BubbleIcon.AddEventListener(ButtonEventTypes.UP, HideTooltip);
    }

    // turn off this module, we don't want any activity to occur until LoadConfig is completed and we have all the stuff set
    DevilCherub.KILL_DEVILS = true;
    enabled = false;

}

#endregion
#region Events

private void ShowTooltip(TEvent e) {
    Vector3 screenPos = BubbleIcon.Transform.position;
    // The tooltip appears half the bubble's height above the bubble.
    screenPos.y += BubbleIcon.Height / 2.0f;

    Tooltip.Show(screenPos);
}

private void HideTooltip(TEvent evt) {
    Tooltip.Hide();
}

#endregion
#region IPlugin Members

public IEnumerator LoadConfig(XmlNode node)
{
    XmlElement element = node as XmlElement;
    XmlNodeList paramaters = element.GetElementsByTagName(XML_NODE_PARAM);
    for (int i = 0; i < paramaters.Count; i++)
    {
        XmlElement param = paramaters[i] as XmlElement;
        // Even the tooltip param must carry a value attribute, or it is skipped.
        if (param.HasAttribute(XML_ATTRIBUTE_NAME) == false)
        {
            continue;
        }
        if (param.HasAttribute(XML_ATTRIBUTE_VALUE) == false)
        {
            continue;
        }

        string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
        // Any name other than "tooltip" is ignored.
        switch (name)
        {
            case "tooltip":
             if(Tooltip != null)
             {
             Tooltip.LoadConfig(param);
             }
             break;

        }
    }

    yield return new WaitForEndOfFrame();
}

public object GetModuleByName(string name)
{
    // Any name other than "bubbleicon", or a missing bubble, yields null.
    if (name.Equals("bubbleicon"))
    {
        if (BubbleIcon != null)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            data.Add("icon", BubbleIcon);
            data.Add("tooltip", Tooltip);
            return data;
        }
    }
    return null;
}

public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
{
    if (BubbleIcon != null && managers.ContainsKey(BubbleIcon.IconSprite.tag))
    {
        BubbleIcon.IconSprite.enabled = true;
        managers[BubbleIcon.IconSprite.tag].AddSprite(BubbleIcon.IconSprite);
        // The bubble starts hidden after registration.
        BubbleIcon.Visible = false;
    }
    if (Tooltip != null)
    {
        yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));
    }

    yield return new WaitForEndOfFrame();
}

#endregion
}
