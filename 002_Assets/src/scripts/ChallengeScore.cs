/*
 * Shows a challenge score as text over a background sprite, which also gives the element its size.
 * Awake reads the score once from the challenge manager singleton, makes the text white and leaves
 * the component disabled. SetSpriteManager later registers the background with the sprite manager
 * stored under the background's tag. Width and height are read from and written to the background,
 * and writes only go through when the background allows resizing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

/// <summary>
/// Challenge score display.
/// </summary>
public class ChallengeScore : DisplayElement {

    public TextMesh challengeScoreText;
    public Sprite2D background;

    private int mScore;

    public TextMesh ScoreText {
        get { return challengeScoreText; }
        set { challengeScoreText = value; }
    }
    /// <summary>
    /// Assigning Current stores the score and rewrites the text together, so the two never differ.
    /// The setter is private, and the shown code assigns it only in Awake.
    /// </summary>
    public int Current {
        get { return this.mScore; }
        private set {
            this.mScore = value;
            // Appending an empty string turns the int into its text, so 42 becomes "42".
            this.ScoreText.text = value + string.Empty;
        }
    }

    private Sprite2D Background {
        get { return background; }
        set { background = value; }
    }

    /// <summary>
    /// The null check comes first because the Current setter below writes ScoreText.text and would
    /// otherwise fail with a less clear error.
    /// </summary>
    protected override void Awake() {
        // Error checking.
        if (ScoreText == null) throw new InvalidOperationException("Unable to create a " + GetType().Name + ", it requires serialized links to two NumberDisplay objects.");

        // Load.
        base.Awake();

        // The score is read once here, and nothing in this class reads it again, so the text keeps
        // the value from Awake.
        Current = SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Current.Score;
        
        this.ScoreText.renderer.material.SetColor("_Color", Color.white);

        // Default.
        enabled = false;
    }

    public override IEnumerator LoadConfig(XmlNode node) {
        // Load config for parent.
        yield return (SingletonMonoBehaviour<AssetLoader>.Instance).StartCoroutine(base.LoadConfig(node));
    }

    public override IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
        // The background is attached only when a manager exists under its tag; if none does, it is
        // left as it was and the base initialization still runs.
        if (managers.ContainsKey(Background.tag)) {
            Background.enabled = true;
            managers[Background.tag].AddSprite(Background);
            Background.Visible = true;
        }
        
        // Continue initialization.
        yield return (SingletonMonoBehaviour<AssetLoader>.Instance).StartCoroutine(base.SetSpriteManager(managers));
    }
	
	public override bool CanSetWidth {
        get { return Background.CanSetWidth; }
    }
    public override float Width {
        get { return Background.width; }
        // The write is dropped silently when the background can't be resized, so Width may not
        // equal the value just assigned.
        set { if (CanSetWidth) Background.width = value; }
    }
    public override bool CanSetHeight {
        get { return Background.CanSetHeight; }
    }
    public override float Height {
        get { return Background.height; }
        set { if (CanSetHeight) Background.height = value; }
    }
}
