 
/*
 * Wraps the required Sprite2D as a movie clip that starts hidden on Awake and maps Visible to the
 * sprite's hide flag.
 */
using UnityEngine;

[RequireComponent(typeof(Sprite2D))]
public class PluginIcon : MovieClip
{
    private Sprite2D mIcon;
    
    public PluginIcon()
    {
        
    }
    
    public Sprite2D Icon
    {
        get { return this.mIcon; }
        private set { this.mIcon = value; }
    }
    
    protected override void Awake()
    {
        base.Awake();
        this.Icon = GetComponent(typeof(Sprite2D)) as Sprite2D;
        this.Icon.Hide(true);
    }
    
    public override bool Visible
    {
        get { return !this.Icon.IsHidden(); }
        set
        {
            this.Icon.Hide(!value);
            if (value)
            {
                // Showing also re-enables the sprite component; hiding leaves the enabled flag as
                // it is.
                this.Icon.enabled = true;
            }
        }
    }
}
