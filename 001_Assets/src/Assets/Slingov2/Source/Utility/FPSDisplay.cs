/*
 * Shows the frame rate as a whole number on the attached GUIText, recomputed each frame from that
 * frame's duration, e.g. 0.016 seconds gives 62.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class FPSDisplay : MonoBehaviour
{
    private GUIText mText;

    private GUIText Text
    {
        get { return mText; }
        set { mText = value; }
    }

    protected void Awake()
    {
        Text = GetComponent<GUIText>();
        Text.text = 0 + string.Empty;
    }

    protected void Update()
    {
        Text.text = Mathf.FloorToInt(1 / Time.deltaTime) + string.Empty;
    }
}
