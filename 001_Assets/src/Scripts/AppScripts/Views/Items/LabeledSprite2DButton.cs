/*
 * Sprite button with a Text2D label: Label reads and writes that label, and setting Visible also
 * toggles the text's renderer.
 */
using UnityEngine;

public class LabeledSprite2DButton : Sprite2DButton
{
    public Text2D m_Text;

    private Text2D Text { get { return m_Text; } }

    public string Label
    {
        get { return Text.Label; }
        set { Text.Label = value; }
    }

    public override bool Visible
    {
        set
        {
            base.Visible = value;
            Text.Text.renderer.enabled = value;
        }
    }
}
