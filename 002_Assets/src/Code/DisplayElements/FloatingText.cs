/*
 * Draws a short string as a centred row of Sprite2D glyphs taken from a fixed pool. Init must run
 * first: it clones the prefab once per slot and parents each clone here. SetText stores the
 * trimmed text and colour and enables the component, so Unity calls LateUpdate, which lays out the
 * glyphs every frame until Hide disables it. OnComplete hides the text and hands it back to its
 * FloatingTextManager, while SetSpriteManager registers each glyph with the sprite manager that
 * matches its tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Floating piece of text that only supports number characters. 
public class FloatingText : MonoEventDispatcher, ISpriteManaged
{
	private static readonly float DEFAULT_TTL  = 1.0f;
	private static readonly Vector3 DEFAULT_RATE = new Vector3(0.0f,100.0f,0.0f);

	public Sprite2D   digitPrefab;
	public int           spaceSize;
	/// <summary>
	/// A character's position in this string is the index passed to PlayAnim for its glyph.
	/// </summary>
	public string        supportedCharacters;
	
	private Sprite2D[] mCharacters;
    private FloatingTextManager mFloatingTextManager;
    
	private string mText;
	private Color mColor;
	private bool mUpdateDisplay;

    private Dictionary<string, SpriteManager> mSpriteManagers;

	public Sprite2D DigitPrefab {
		get {return digitPrefab;}
	}
	public int SpaceSize {
		get {return spaceSize;}
	}
	public string SupportedCharacters {
		get {return supportedCharacters;}
	}

	private Sprite2D[] Characters {
		get {return this.mCharacters;}
		set {this.mCharacters = value;}
	}
	private FloatingTextManager FloatingTextManager {
		get {return this.mFloatingTextManager;}
		set {this.mFloatingTextManager = value;}
	}
	private string Text {
		get {return this.mText;}
		set {this.mText = value;}
	}
	private Color Color {
		get {return this.mColor;}
		set {this.mColor = value;}
	}
	private bool UpdateDisplay {
		get {return this.mUpdateDisplay;}
		set {this.mUpdateDisplay = value;}
	}
    private Dictionary<string, SpriteManager> SpriteManagers {
        get { return this.mSpriteManagers; }
        set { this.mSpriteManagers = value; }
    }
	
	protected override void Awake() 
	{
		base.Awake();
	}
	
	protected void LateUpdate()
	{
		this.UpdateText();
		
		if(this.UpdateDisplay)
		{			
			this.UpdateDisplay = false;
		}
	}
	
	public void Init(FloatingTextManager manager, int iCharacters)
	{
		this.FloatingTextManager = manager;
		
		Sprite2D[] cs = new Sprite2D[iCharacters];
		for(int i=0; i<iCharacters; i++)
		{
			cs[i] = GameObject.Instantiate(this.DigitPrefab) as Sprite2D;
			
			cs[i].name = "digit." + i;
			
			cs[i].Transform.localPosition = new Vector3(0,0,0);
			cs[i].Transform.parent = this.Transform;
		}
		
		this.Characters = cs;
	}
	
	public void SetText(string text, Color c) 
	{
		this.Text = text.Trim();
		this.Color = c;
		this.enabled = true;
		
		this.UpdateDisplay = true;
	}	
	
	/// Logic for how floating text should look.
	private void UpdateText()
    {
        int iUsed = 0;
        float width = 0.0f;
        
        if(this.Text.IsNull()) { return; }
        
        // Write out each character for the current text, as far as the character sprites go. If character is space,
        // then just add to offset and don't draw current character.
		foreach(char c in this.Text)
		{
			// Text longer than the pool is cut off, and the extra characters are neither drawn nor
			// counted in the width.
			if(iUsed >= this.Characters.Length) { break; }
			int iCharacter = this.SupportedCharacters.IndexOf(c);
			
			if(iCharacter > -1)
			{
				this.Characters[iUsed].enabled = true;
				this.Characters[iUsed].PlayAnim(iCharacter);
				this.Characters[iUsed].Visible = true;
				this.Characters[iUsed].SetColor(this.Color);
				
				width += this.Characters[iUsed].Width;
                
            }
			else if(c == ' ')
			{
				// A space that is not in SupportedCharacters still takes a slot, but its sprite is
				// hidden and only SpaceSize is added to the width.
				width += this.SpaceSize;
				this.Characters[iUsed].Visible = false;
			}
			else
			{
	            // Any other character throws out of LateUpdate, leaving the layout for that frame
	            // unfinished.
	            throw new System.InvalidOperationException("Found invalid character '" + c + "'");				
			}
			
			iUsed += 1;
		}
		
		for(int i=iUsed; i<this.Characters.Length; i++)
		{
			this.Characters[i].Visible = false;
		}
			
		// Starting at minus half the total width centres the row: with glyphs 10 wide and
		// SpaceSize 6, "1 2" has width 26, the first glyph gets X -8, the space moves px to 3 and
		// the second glyph gets X 8.
		float px = -width/2.0f;
		for(int i=0; i<iUsed; i++)
		{
			Sprite2D ss = this.Characters[i];
			
			// A hidden slot here is a space, so it advances by SpaceSize to match the width
			// computed above.
			if(ss.Visible)
			{
				ss.X = px + ss.Width/2.0f;
				ss.Y = 0.0f;
				
				px += ss.Width;
			}
			else
			{
				px += this.SpaceSize;
			}
		}
    }
	
	public void Hide()
	{
		this.enabled = false;
		foreach(Sprite2D ss in this.Characters)
		{
			ss.Visible = false;
		}
	}
	
	public void OnComplete()
	{
		this.Hide();
		
		this.FloatingTextManager.OnComplete(this);
	}
	
    private void UpdateSpriteManagers()
    {
        foreach(Sprite2D ss in this.Characters)
        {
            if(this.SpriteManagers.ContainsKey(ss.tag))
            {
                SpriteManager sm = this.SpriteManagers[ss.tag];
                
                ss.gameObject.SetActiveRecursively(true);
                ss.enabled = true;
                
                sm.AddSprite(ss);
                // Glyphs are switched on for registration and then hidden until text is laid out;
                // glyphs whose tag has no manager are left untouched.
                ss.Visible = false;
            }
        }
    }

    // ISpriteManaged
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        this.SpriteManagers = managers;
        UpdateSpriteManagers();
        yield return new WaitForEndOfFrame();
    }
}
