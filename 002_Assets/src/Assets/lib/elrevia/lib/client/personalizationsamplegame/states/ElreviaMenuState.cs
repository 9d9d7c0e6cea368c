/*
 * Serves as the base for menu states and builds their UI from prefabs. Each Create helper
 * instantiates a prefab, takes its 2D component, parents it under this state's transform, and
 * names or places it. Loading creates one game mode label. Entering fills that label with the
 * challenge manager's current game mode and pins it to the top right. OnEnter therefore needs
 * OnLoad to have run first, and subclasses call these helpers from their own OnLoad after
 * base.OnLoad.
 */
using System.Collections;
using UnityEngine;

public class ElreviaMenuState : GameState
{
    public GameObject largeLogoPrefab;
    public GameObject smallLogoPrefab;
    
    public GameObject watermarkPrefab;
    public GameObject headerPrefab;
    public GameObject labelPrefab;
    public GameObject togglePrefab;
    public GameObject buttonPrefab;
    
    private Text2D mGameModeLabel;

    private Sprite2D mHeader;
    private Sprite2D mWatermark;
    private Sprite2D mLogo;
    
    /// <summary>
    /// These are fixed margins: the horizontal one narrows buttons in CreateButton, and subclasses
    /// use the vertical one to space rows and inset side buttons.
    /// </summary>
    protected int ButtonVerticalMargin {
        get { return 10; }
    }
    
    protected int ButtonHorizontalMargin {
        get { return 20; }
    }
    
    protected GameObject LargeLogoPrefab
    {
        get { return largeLogoPrefab; }
        set { largeLogoPrefab = value; }
    }
    
    protected GameObject SmallLogoPrefab
    {
        get { return smallLogoPrefab; }
        set { smallLogoPrefab = value; }
    }
    
    protected GameObject WatermarkPrefab
    {
        get { return watermarkPrefab; }
        set { watermarkPrefab = value; }
    }
    
    protected GameObject HeaderPrefab
    {
        get { return headerPrefab; }
        set { headerPrefab = value; }
    }
    
    protected GameObject LabelPrefab
    {
        get { return labelPrefab; }
        set { labelPrefab = value; }
    }
    
    protected GameObject TogglePrefab
    {
        get { return togglePrefab; }
        set { togglePrefab = value; }
    }
    
    protected GameObject ButtonPrefab
    {
        get { return buttonPrefab; }
        set { buttonPrefab = value; }
    }
    
    protected Sprite2D Header
    {
        get { return mHeader; }
        private set { mHeader = value; }
    }
    
    protected Sprite2D Watermark
    {
        get { return mWatermark; }
        private set { mWatermark = value; }
    }
    
    protected Sprite2D Logo
    {
        get { return mLogo; }
        private set { mLogo = value; }
    }
    
    protected Text2D GameModeLabel
    {
        get { return mGameModeLabel; }
        set { mGameModeLabel = value; }
    }

    /// <summary>
    /// The prefab must carry a Sprite2D, because the component is used without a null check and
    /// parented under this state's transform.
    /// </summary>
    protected Sprite2D CreateSprite2D(GameObject prefab)
    {
        GameObject o = GameObject.Instantiate(prefab) as GameObject;
        Sprite2D ret = o.GetComponent(typeof(Sprite2D)) as Sprite2D;
        ret.Transform.parent = Transform;
        return ret;
    }
    
    protected Text2D CreateText2D(GameObject prefab)
    {
        GameObject o = GameObject.Instantiate(prefab) as GameObject;
        Text2D ret = o.GetComponent(typeof(Text2D)) as Text2D;
        ret.Transform.parent = Transform;
        return ret;
    }
    
    /// <summary>
    /// Each call creates a new watermark and large logo and overwrites the Watermark and Logo
    /// references.
    /// </summary>
    protected void CreateLargeElreviaLogo()
    {
        Watermark = CreateWatermark();
        
        GameObject o = GameObject.Instantiate(LargeLogoPrefab) as GameObject;
        Logo = o.GetComponent(typeof(Sprite2D)) as Sprite2D;
        Logo.Transform.parent = Transform;
        o.name = "logo_large";
        // Coordinates run from -Screen.height/2 to Screen.height/2 with 0 at the centre, so this
        // puts the logo at the top edge's height, centred horizontally.
        Logo.Y = Screen.height / 2;
        Logo.X = 0;
    }
    
    protected void CreateSmallElreviaLogo()
    {
        Watermark = CreateWatermark();
        
        GameObject o = GameObject.Instantiate(SmallLogoPrefab) as GameObject;
        Logo = o.GetComponent(typeof(Sprite2D)) as Sprite2D;
        Logo.Transform.parent = Transform;
        o.name = "logo_small";
        Logo.Y = Screen.height / 2;
        Logo.X = 0;
    }
    
    /// <summary>
    /// Uses the same top-centre placement as the logos, so the watermark and logo share a position.
    /// </summary>
    protected Sprite2D CreateWatermark()
    {
        GameObject o = GameObject.Instantiate(WatermarkPrefab) as GameObject;
        Sprite2D sprite = o.GetComponent(typeof(Sprite2D)) as Sprite2D;
        sprite.Transform.parent = Transform;
        o.name = "watermark";
        sprite.Y = Screen.height / 2;
        sprite.X = 0;
        
        return sprite;
    }
    
    /// <summary>
    /// Stores the header in Header as well as returning it; its Y is set later by the subclass
    /// layout.
    /// </summary>
    protected Sprite2D CreateHeader()
    {
        GameObject o = GameObject.Instantiate(HeaderPrefab) as GameObject;
        Header = o.GetComponent(typeof(Sprite2D)) as Sprite2D;
        Header.Transform.parent = Transform;
        o.name = "header";
        
        return Header;
    }
    
    protected LabeledSprite2DButton CreateButton(string label, string name)
    {
        GameObject o = GameObject.Instantiate(ButtonPrefab) as GameObject;
        LabeledSprite2DButton button = o.GetComponent(typeof(LabeledSprite2DButton)) as LabeledSprite2DButton;
        button.Transform.parent = Transform;
        o.name = name;

        // The button spans the screen minus the horizontal margin on each side; a 480-wide screen
        // gives 480 - 40 = 440.
        button.Width = Screen.width - (2*ButtonHorizontalMargin);
        // Puts the button's centre half its height plus 20 above the bottom edge; an 800-high
        // screen and 60-high button give -400 + 30 + 20 = -350.
        button.Y = -Screen.height / 2 + button.Height / 2f + 20f;
        
        button.Label = label;
        
        return button;
    }
    
    protected Text2D CreateLabel(string label, string name)
    {
        GameObject o = GameObject.Instantiate(LabelPrefab) as GameObject;
        Text2D labelToReturn = o.GetComponent(typeof(Text2D)) as Text2D;
        labelToReturn.Transform.parent = Transform;
        o.name = name;

        labelToReturn.Label = label;
        
        return labelToReturn;
    }
    
    /// <summary>
    /// The right label comes first in the parameter list, and listeners are attached only after
    /// both labels are set.
    /// </summary>
    protected ElreviaToggle CreateToggle(string labelRight, string labelLeft, string name)
    {
        GameObject o = GameObject.Instantiate(TogglePrefab) as GameObject;
        ElreviaToggle toggle = o.GetComponent(typeof (ElreviaToggle)) as ElreviaToggle;
        toggle.Transform.parent = Transform;
        o.name = name;
        
        toggle.LeftLabel = labelLeft;
        toggle.RightLabel = labelRight;
        
        toggle.AddToggleListeners();
        
        return toggle;
    }
    
    /// <summary>
    /// Waits for the base load through the asset loader's coroutine runner, then creates the label
    /// anchored upper right so its right edge sits at the X chosen in OnEnter.
    /// </summary>
    public override IEnumerator OnLoad()
    {
        yield return AssetLoader.Instance.StartCoroutine(base.OnLoad());
        GameModeLabel = CreateLabel("Game Mode", "GameModeLabel");
        GameModeLabel.Text.anchor = TextAnchor.UpperRight;
    }
    
    public override void OnEnter(IGameState previous)
    {
        base.OnEnter (previous);
        ElreviaGameMode gameMode = ElreviaChallengeManager.Instance.GameMode;
        // Right-aligns the label 5 units in from the right edge at the top; on a 480-wide screen X
        // = 240 - 5 = 235.
        GameModeLabel.X = Screen.width / 2 - 5;
        GameModeLabel.Y = Screen.height / 2;
        // The empty string turns the game mode into its string form, followed by "Mode" on a
        // second line.
        GameModeLabel.Text.text = "" + gameMode + "\nMode";
        GameModeLabel.Transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        
        // Colours the text by setting the _Color property of its renderer's material.
        GameModeLabel.Text.renderer.material.SetColor("_Color", new Color32(255, 230, 19, 255));
    }
}
