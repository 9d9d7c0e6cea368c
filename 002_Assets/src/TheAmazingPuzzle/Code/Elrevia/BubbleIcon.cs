/*
 * Icon sprite that tracks its own touch area: every change to position or size recomputes a screen
 * rectangle from its world position. Visibility switches the sprite and touch interaction
 * together.
 */
using UnityEngine;

[RequireComponent(typeof(Sprite2D))]
public class BubbleIcon : MovieClip
{
    /// <summary>
    /// Shared by all icons; BubbleBar overwrites it from its "tooltipmaxw" config value.
    /// </summary>
    public static int MAX_WIDTH = 300;

    #region Variables
    private Sprite2D mIconSprite;
    private bool mVisible;
    #endregion

    #region C# Properties
    public Sprite2D IconSprite
    {
        get { return this.mIconSprite; }
        private set { this.mIconSprite = value; }
    }
    #endregion

    #region Methods
    protected override void Awake()
    {
        base.Awake();

        this.IconSprite = this.GetComponent<Sprite2D>();
    }
    #endregion

    #region Dimensions
    public override float X
    {
        set
        {
            base.X = value;
            this.ConfigureTouchBound();
        }
    }

    public override float Y
    {
        set
        {
            base.Y = value;
            this.ConfigureTouchBound();
        }
    }

    public override float Width
    {
        get
        {
            return this.IconSprite.Width;
        }
        set
        {
            this.IconSprite.width = value;
            this.ConfigureTouchBound();
        }
    }

    public override float Height
    {
        get
        {
            return this.IconSprite.Height;
        }
        set
        {
            this.IconSprite.height = value;

            this.ConfigureTouchBound();
        }
    }
    #endregion

    #region Visual
    public override bool Visible
    {
        get
        {
            return this.mVisible;
        }
        set
        {
            this.mVisible = value;
            // Hidden icons also stop taking touches.
            this.InteractiveEnabled = value;
            this.IconSprite.Visible = value;
        }
    }
    #endregion

    /// <summary>
    /// Turns the centred world position into a screen rectangle with a top-down y axis, inset by 5
    /// pixels. Example: a 1024×768 screen and a 60×60 icon at (100, 50) give x = 512 + 100 - 30 + 5
    /// = 587, y = (768 - 60)/2 - 50 + 5 = 309, and a size of 55×55.
    /// </summary>
    public void ConfigureTouchBound()
    {
        Rect bound;

        bound = new Rect();
        bound.width = this.Width - 5f;
        bound.height = this.Height - 5f;
        bound.y = (Screen.height - this.Height) / 2.0f - this.Transform.position.y + 5.0f;
        bound.x = (Screen.width / 2) + this.Transform.position.x - (this.Width / 2.0f) + 5.0f;
        this.TouchBounds = bound;
    }
}
