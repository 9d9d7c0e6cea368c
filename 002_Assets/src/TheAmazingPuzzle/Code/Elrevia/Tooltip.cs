/*
 * Tooltip panel made of a background sprite and two text labels. LoadConfig reads the title,
 * description and optional hex colours from XML, then SetTooltip word-wraps the description to the
 * background width. Show makes it visible and places it above a point, shifted to stay 15 pixels
 * inside the screen edges. Its size comes from the background and cannot be set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

[RequireComponent(typeof(Sprite2D))]
public class Tooltip : TouchObject, ISpriteManaged, IDisplayObject2D
{
    #region Inner Classes
    #endregion

    #region Variables
    protected static readonly string XML_NODE_TITLE = "title";
    protected static readonly string XML_NODE_DESCRIPTION = "description";
    protected static readonly string XML_ATTRIBUTE_COLOR = "color";

    public Text2D m_TitleLabel;
    public Text2D m_DescriptionLabel;
    private Sprite2D mBackground;
    /// <summary>
    /// Description as given in config, before trimming and line breaks; the Description property
    /// returns this.
    /// </summary>
    private string mUnformatedDescription;
    #endregion

    #region C#Properties
    private Text2D TitleLabel
    {
        get { return this.m_TitleLabel; }
        set { this.m_TitleLabel = value; }
    }

    private Text2D DescriptionLabel
    {
        get { return this.m_DescriptionLabel; }
        set { this.m_DescriptionLabel = value; }
    }

    private Sprite2D Background
    {
        get { return this.mBackground; }
        set { this.mBackground = value; }
    }

    private string UnformatedDescription
    {
        get { return this.mUnformatedDescription; }
        set { this.mUnformatedDescription = value; }
    }

    /// <summary>
    /// The title shown on the tooltip
    /// </summary>
    public string Title
    {
        get { return this.TitleLabel.Label; }
    }


    /// <summary>
    /// The description shown by the tooltip
    /// </summary>
    public string Description
    {
        get { return this.UnformatedDescription; }
    }
    #endregion

    #region Methods
    protected override void Awake()
    {
        //no awake requirements
        base.Awake();

        this.Background = this.GetComponent<Sprite2D>();        
    }
    #endregion

    #region Display Dimensions
    public float X
    {
        get
        {
            return this.Transform.position.x;
        }
        set
        {
            Vector3 position;
            position = this.Transform.position;
            position.x = value;
            this.Transform.position = position;
        }
    }

    public float Y
    {
        get
        {
            return this.Transform.position.y;
        }
        set
        {
            Vector3 position;
            position = this.Transform.position;
            position.y = value;
            this.Transform.position = position;
        }
    }

    public bool CanSetWidth
    {
        get
        {
            return false;
        }
    }

    public float Width
    {
        get
        {
            return this.Background.Width;
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public virtual bool CanSetHeight
    {
        get
        {
            return false;
        }
    }

    public virtual float Height
    {
        get
        {
            return this.Background.Height;
        }
        set
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region Display Visual
    /// <summary>
    /// Reads visibility from the background only; setting it switches the background and both
    /// labels' renderers together.
    /// </summary>
    public virtual bool Visible
    {
        get
        {
            return this.Background.Visible;
        }
        set
        {
            this.TitleLabel.Text.renderer.enabled = value;
            this.DescriptionLabel.Text.renderer.enabled = value;
            this.Background.Visible = value;
        }
    }

    public virtual void Layout(int width, int height)
    {
        throw new NotSupportedException();
    }
    #endregion

    #region Interface Implementation
    /// <summary>
    /// The background is registered with the manager matching its tag and starts hidden; the
    /// coroutine then waits one frame end.
    /// </summary>
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        if (managers.ContainsKey(this.Background.tag) == true)
        {
            this.Background.enabled = true;
            managers[this.Background.tag].AddSprite(this.Background);
            this.Background.Visible = false;
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Returns without change unless both a title and a description element exist; only the first
    /// of each is used.
    /// </summary>
    public void LoadConfig(XmlElement param)
    {
        XmlNodeList titleNode = param.GetElementsByTagName(XML_NODE_TITLE);
        XmlNodeList descriptionNode = param.GetElementsByTagName(XML_NODE_DESCRIPTION);
        if ((titleNode.Count < 1) || (descriptionNode.Count < 1))
        {
            return;
        }

         XmlElement titleElement = titleNode[0] as XmlElement;
         XmlElement descriptionElement = descriptionNode[0] as XmlElement;
         string title = titleElement.InnerText;
         string description = descriptionElement.InnerText;
         // Colours default to black when there is no attribute or the hex text does not parse.
         Color titleColor = Color.black;
         Color descriptionColor = Color.black;
         if (titleElement.HasAttribute(XML_ATTRIBUTE_COLOR) == true)
         {
             string color = titleElement.GetAttribute(XML_ATTRIBUTE_COLOR);
             // Example: "0xFF8000" becomes "FF8000", giving r = 1, g = 128/255 ≈ 0.502 and b = 0.
             color = color.Replace("0x", string.Empty);
             int hexColor;
             if (int.TryParse(color, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hexColor) == true)
             {
                 titleColor.r = ((hexColor & 0xFF0000) >> 16) / 255.0f;
                 titleColor.g = ((hexColor & 0x00FF00) >> 8) / 255.0f;
                 titleColor.b = ((hexColor & 0x0000FF)) / 255.0f;
                 titleColor.a = 1.0f;
             }
         }
         if (descriptionElement.HasAttribute(XML_ATTRIBUTE_COLOR) == true)
         {
             string color = descriptionElement.GetAttribute(XML_ATTRIBUTE_COLOR);
             color = color.Replace("0x", string.Empty);
             int hexColor;
             if (int.TryParse(color, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hexColor) == true)
             {
                 descriptionColor.r = ((hexColor & 0xFF0000) >> 16) / 255.0f;
                 descriptionColor.g = ((hexColor & 0x00FF00) >> 8) / 255.0f;
                 descriptionColor.b = ((hexColor & 0x0000FF)) / 255.0f;
                 descriptionColor.a = 1.0f;
             }
         }

        this.TitleLabel.Text.text = title;
        this.TitleLabel.Text.renderer.material.SetColor("_Color", titleColor);
        this.DescriptionLabel.Text.text = description;
        this.DescriptionLabel.Text.renderer.material.SetColor("_Color", descriptionColor);
        // SetTooltip sets both labels again with trimmed text and a wrapped description.
        this.SetTooltip(title, titleColor, description, descriptionColor);
    }
    #endregion

    #region Other Methods
    /// <summary>
    /// Sets the graphics, so that the tooltip disappears
    /// </summary>
    public void Hide()
    {
        this.Visible = false;
    }

    /// <summary>
    /// The tooltip is raised by half its height above relativeTo. It is pushed inward when it would
    /// come within 15 pixels of either screen edge.
    /// </summary>
    public void Show(Vector3 relativeTo)
    {
        float x;
        float y;

        this.enabled = true;

        this.Visible = true;

        // Example: screen 1024 wide, tooltip 300 wide, relativeTo.x = -450; -450 - 165 = -615 is
        // below -512, so x = -512 + 15 + 150 = -347.
        if ((relativeTo.x - ((this.Width / 2.0f) + 15)) < -Screen.width / 2)
        {
            x = -Screen.width / 2 + 15 + (this.Width / 2.0f);
            y = relativeTo.y + (this.Height / 2.0f);
        }
        else if ((relativeTo.x + ((this.Width / 2.0f) + 15)) > Screen.width / 2)
        {
            x = Screen.width / 2 - 15 - (this.Width / 2.0f);
            y = relativeTo.y + (this.Height / 2.0f);
        }
        else
        {
            x = relativeTo.x;
            y = relativeTo.y + (this.Height / 2.0f);
        }
        // Positions are rounded up to whole pixels.
        this.X = Mathf.CeilToInt(x);
        this.Y = Mathf.CeilToInt(y);
    }
    #endregion

    /// <summary>
    /// Keeps the raw description and trims both texts, then wraps the description by trying longer
    /// prefixes in the label. When a prefix renders wider than the background minus 20, the space
    /// before its last word becomes a newline.
    /// </summary>
    private void SetTooltip(string title, Color titleColor, string description, Color descriptionColor)
    {
        this.UnformatedDescription = description;

        title = title.Trim(new char[] { '\n', '\t', ' ' });
        description = description.Trim(new char[] { '\n', '\t', ' ' });

        // Depends on the background sprite's size, so the background must already have a width
        // when this runs.
        float maxWidth = this.Width - 20;


        int index = 0;
        int previous;
        previous = 0;
        // Each pass extends the measured prefix to the next space, or to the end of the text.
        while ((index >= 0) && (index < description.Length))
        {
            previous = index;
            index = description.IndexOf(" ", index + 1);
            if (index < 0)
            {
                index = description.Length;
            }

            if (index > -1)
            {
                this.DescriptionLabel.Text.text = description.Substring(0, index);

                // Only a space can be turned into a break, so a first word, or a word already
                // after a newline, that is still too wide stays unbroken.
                if ((this.DescriptionLabel.Text.renderer.bounds.size.x > maxWidth) && (description[previous] == ' '))
                {
                    description = description.Remove(previous, 1);
                    description = description.Insert(previous, "\n");
                    // Measuring resumes from the new newline so the next line is checked with the
                    // break in place.
                    index = previous;
                    continue;
                }
            }
        }

        this.TitleLabel.Text.text = title;
        this.TitleLabel.Text.renderer.material.SetColor("_Color", titleColor);
        this.DescriptionLabel.Text.text = description;
        this.DescriptionLabel.Text.renderer.material.SetColor("_Color", descriptionColor);
    }
}
