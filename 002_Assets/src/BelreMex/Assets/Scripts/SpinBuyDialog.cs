/*
 * Builds and runs the buy-a-spin dialog, a vertical stack of SpinBuyButtons above a bottom sprite.
 * Awake checks its prefab links, creates a pass button at index 0 and appends a buy button that
 * carries a child price label. LoadConfig subscribes to load, buy-offer, game-over and INVOKE
 * action events. A buy offer stores the game, shows the mask, runs each button's show callback,
 * writes the price and restacks the buttons. INVOKE actions can add, remove, hide, show, enable or
 * disable buttons by name. Every added button also gets a listener that hides the whole dialog
 * when activated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// An implementation of the dialog that asks the user if they would like to buy a spin.
/// </summary>
public class SpinBuyDialog : DisplayElement
{	
	#region -------- F I E L D S --------
	
	public GameObject spinBuyButtonPrefab;
	public GameObject paySpinBuyButtonPrefab;
	public GameObject payTextPrefab;
	public Sprite2D dialogBottom;
	#endregion
	
	#region -------- P R I V A T E   F I E L D S --------

	private GameObject SpinBuyButtonPrefab
	{
		get { return this.spinBuyButtonPrefab; }
		set { this.spinBuyButtonPrefab = value; }
	}
	
	private GameObject PaySpinBuyButtonPrefab
	{
		get { return this.paySpinBuyButtonPrefab; }
		set { this.paySpinBuyButtonPrefab = value; }
	}

    private SpinBuyButton mPayButton;

	private SpinBuyButton PayButton
	{
		get { return this.mPayButton; }
		set { this.mPayButton = value; }
	}

	private GameObject PayTextPrefab
	{
		get { return this.payTextPrefab; }
		set { this.payTextPrefab = value; }
	}
	
	private Sprite2D DialogBottom
	{
		get { return this.dialogBottom; }
		set { this.dialogBottom = value; }
	}

	/// <summary>
	/// The list order is the top-to-bottom stacking order. Entries can be null when AddButton pads
	/// the list up to a requested index, so every loop skips nulls.
	/// </summary>
	private List<SpinBuyButton> mButtons;

	private List<SpinBuyButton> Buttons
	{
		get { return this.mButtons; }
		set { this.mButtons = value; }
	}
	
	/// <summary>
	/// Null until the first BUY_OFFER event. OnBuyOffer and DoSelectBuy read SpinBuyPrice from it.
	/// </summary>
	private IElreviaGameCore mGame;

	private IElreviaGameCore Game
	{
		get { return this.mGame; }
		set { this.mGame = value; }
	}

	private bool mVisible;

	/// <summary>
	/// Kept from SetSpriteManager so that buttons added later can register their PackedSprites.
	/// Before that call it is null, and new buttons skip registration.
	/// </summary>
	private Dictionary<string, SpriteManager> mSpriteManagers;

	private Dictionary<string, SpriteManager> SpriteManagers
	{
		get { return this.mSpriteManagers; }
		set { this.mSpriteManagers = value; }
	}
	
	#endregion
	#region -------- M E T H O D S --------
	
	protected override void Awake()
    {
		if (this.DialogBottom == null)
		{
			throw new System.InvalidOperationException("Unable to create SpinBuyDialog, it is missing a reference to the DialogBottom.");
		}
		
		if (this.PayTextPrefab == null)
		{
			throw new System.InvalidOperationException("Unable to create SpinBuyDialog, it is missing a prefab reference to the PayTextPrefab.");
		}

		if (this.SpinBuyButtonPrefab == null)
		{
			throw new System.InvalidOperationException("Unable to create SpinBuyDialog, it is missing a prefab reference to the SpinBuyButtonPrefab.");
		}
		
		base.Awake();

		// The list must exist before the two Make calls, because AddButton writes into it.
		this.Buttons = new List<SpinBuyButton>();
		this.Game = null;
		
		this.MakePassButton();
		this.MakeBuyButton();
		
		// Shows the included buttons and sets their interactivity. OnLoaded hides the dialog again
		// once loading finishes.
		this.Visible = true;

		this.RepositionButtons();
    }

	#endregion

	#region -------- B U T T O N   M E T H O D S --------

	/// <summary>
	/// Destroys and removes only the first non-null button with the given name, so later entries
	/// shift up by one index. Nothing happens when no name matches. Callers must restack
	/// afterwards.
	/// </summary>
	public void RemoveButton(string name)
	{
		for (int i = 0; i < Buttons.Count; i++)
		{
			if (Buttons[i] != null && Buttons[i].name == name)
			{
				SpinBuyButton b = Buttons[i];

				Destroy(b.GameObject);
				Buttons.RemoveAt(i);
				return;
			}
		}
	}
	
	/// <summary>
	/// Public additions always use the standard button prefab. Only the buy button uses the pay
	/// prefab.
	/// </summary>
	public SpinBuyButton AddButton(string name, string text, int index, SpinBuyButtonOnShowCallback onShow, EventListenerCallback onClick)
	{
		return this.AddButton(this.SpinBuyButtonPrefab, name, text, index, onShow, onClick);
	}
	
	private SpinBuyButton AddButton(GameObject prefab, string name, string text, int index, SpinBuyButtonOnShowCallback onShow, EventListenerCallback onClick)
	{
        GameObject go = Instantiate(prefab) as GameObject;
        SpinBuyButton b = go.GetComponent(typeof(SpinBuyButton)) as SpinBuyButton;
        b.ButtonEnabled = true;
        // The button stays hidden while it is set up and is shown again near the end.
        b.Visible = false;
        b.IncludedInDialog = true;

		// Only PackedSprites whose tag has a manager are registered, and they start hidden.
		if (this.SpriteManagers != null)
		{
			PackedSprite[] sprites = go.GetComponentsInChildren<PackedSprite>();
			foreach(PackedSprite sprite in sprites)
			{
				if (this.SpriteManagers.ContainsKey(sprite.tag))
				{
					sprite.enabled = true;
					this.SpriteManagers[sprite.tag].AddSprite(sprite);
					sprite.Hide(true);
				}
			}
		}
		
		// Index rules: -1 appends. An index at or past the end pads with nulls first, so with
		// Count 2 and index 4 the list gets nulls at 2 and 3 and the button at 4. Any other index
		// inserts the button and shifts later buttons down.
		if (index == -1)
		{
			Buttons.Add(b);
		}
		else if(index >= Buttons.Count)
		{
			while (Buttons.Count < index) { Buttons.Add(null); }
			Buttons.Add(b);
		}
		else
		{
			Buttons.Insert(index, b);
		}

		b.Transform.parent = this.transform;
		b.Configure(name, text, onShow);
		b.Visible = true;
		
		// The caller's onClick and the dialog's own hide handler are both attached to ACTIVATED.
		b.AddEventListener(ButtonEventTypes.ACTIVATED, onClick);
		b.AddEventListener(ButtonEventTypes.ACTIVATED, this.OnButtonClicked);
		
		return b;
	}

	/// <summary>
	/// The pass button is added at index 0 and is first in the stack, since the list is still empty
	/// in Awake.
	/// </summary>
	private SpinBuyButton MakePassButton()
	{	
		SpinBuyButton button = this.AddButton("PASS", "CASH OUT", 0, null, this.DoSelectPass);
		button.ButtonEnabled = true;
		button.Visible = false;
		button.IncludedInDialog = true;
		
		return button;
	}

	private SpinBuyButton MakeBuyButton()
	{
		// The Visible, ButtonEnabled and IncludedInDialog values set after AddButton are applied
		// again by Awake's Visible = true.
		SpinBuyButton buy = this.AddButton(PaySpinBuyButtonPrefab, "BUY", "BUY A SPIN", -1, null, this.DoSelectBuy);
		buy.Visible = false;
		buy.ButtonEnabled = true;
		buy.IncludedInDialog = true;

        // The price label is a separate SpinBuyButton built from PayTextPrefab. It is parented
        // under the buy button and set as its ChildButton, so it follows that button's visibility.
        // Because it is not in Buttons, it is never stacked or counted in Width or Height.
        GameObject go = Instantiate(PayTextPrefab) as GameObject;
		this.PayButton = go.GetComponent(typeof(SpinBuyButton)) as SpinBuyButton;
		this.PayButton.Text.text = "Points";
		this.PayButton.name = "pay_bg";
		this.PayButton.Transform.parent = buy.Transform;
		buy.ChildButton = this.PayButton;

        return buy;
    }
	
	/// <summary>
	/// Stacks the included buttons downward from half the dialog height, then places the bottom
	/// sprite under them. Example: bottom height 40 and two 80-high buttons give Height 200, so y
	/// starts at 100. The first button gets Y 60 and y drops to 21, the second gets Y -19 and y
	/// drops to -58, and DialogBottom.Y becomes -58. The "- 1" makes neighbours overlap by one
	/// unit. Height counts Visible buttons, while this loop uses IncludedInDialog.
	/// </summary>
	private void RepositionButtons()
	{
		if (Buttons.Count > 0)
		{
			int y = Mathf.RoundToInt(this.Height / 2f);

			for (int i = 0; i < Buttons.Count; i++)
			{
				if (Buttons[i] != null && Buttons[i].IncludedInDialog)
				{
					y -= Mathf.RoundToInt(Buttons[i].Height / 2f);
					Buttons[i].Y = y;
					y -= Mathf.RoundToInt(Buttons[i].Height / 2f) - 1;
				}
			}

			DialogBottom.Y = y;
		}
	}
	#endregion
	
	#region -------- C O N F I G   M E T H O D S --------

	public override IEnumerator LoadConfig(XmlNode node)
    {
		// The base configuration is loaded first, and the listeners are attached only once that
		// coroutine finishes.
		yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(base.LoadConfig(node));
		
		this.AddEventListener(DisplayEventTypes.LOADED, this.OnLoaded);
		this.AddEventListener(ElreviaEventTypes.BUY_OFFER, this.OnBuyOffer);
		this.AddEventListener(ElreviaEventTypes.GAME_OVER, this.OnGameOver);
		this.AddEventListener(ActionEventTypes.INVOKE, this.OnInvokeButtonAction, this.ID);
		RepositionButtons();
	}

	/// <summary>
	/// Registers the bottom sprite and shows it, registers tagged child PackedSprites and hides
	/// them, then stores the managers for later AddButton calls before running the base step.
	/// </summary>
	public override IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
	{
		if (managers.ContainsKey(this.DialogBottom.tag))
		{
			this.DialogBottom.enabled = true;
			managers[this.DialogBottom.tag].AddSprite(this.DialogBottom);
			this.DialogBottom.Visible = true;
		}
		
		PackedSprite[] sprites = this.GetComponentsInChildren<PackedSprite>();
		foreach (PackedSprite sprite in sprites)
		{
			if (managers.ContainsKey(sprite.tag))
			{
				sprite.enabled = true;
				managers[sprite.tag].AddSprite(sprite);
				sprite.Hide(true);
			}
		}
		
		this.SpriteManagers = managers;
		
		yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(base.SetSpriteManager(managers));
	}
	#endregion
	#region -------- S I Z I N G   V A R I A B L E S --------
	
	public override float X
	{
		set
		{
			base.X = value;
			
			// Any move restacks the buttons.
			this.RepositionButtons();
		}
	}
		
	public override float Y
	{
		set
		{
			base.Y = value;
			
			this.RepositionButtons();
		}
	}
	
	/// <summary>
	/// Width and Height come from the parts, so the dialog cannot be resized directly.
	/// </summary>
	public override bool CanSetWidth { get { return false; } }

	public override float Width
	{
		get
		{
			// Width is the widest of the bottom sprite and all visible buttons.
			float size = this.DialogBottom.Width;
			
			foreach(SpinBuyButton b in Buttons)
			{
				if(b != null && b.Visible)
				size = Mathf.Max(b.Width, size);
			}
			
			return size;
		}
	}

	public override bool CanSetHeight {get { return false; }}
	
	public override float Height
	{
		get
		{
			// Height is the bottom sprite plus the height of every visible button.
			// RepositionButtons spreads this total around the centre.
			float size = this.DialogBottom.Height;
			foreach(SpinBuyButton b in Buttons)
			{
				if(b != null && b.Visible)
				size += b.Height;
			}
			return size;
		}
	}
		
	/// <summary>
	/// When shown, included buttons become visible and are interactive only if ButtonEnabled is
	/// true. Excluded buttons stay hidden and inert. Setting Visible to its current value reapplies
	/// these rules after flags change.
	/// </summary>
	public override bool Visible
	{
	    get { return this.mVisible; }
	    set
	    {
			this.mVisible = value;
			
			if (value)
			{
				foreach(SpinBuyButton b in Buttons)
				{
					if (b == null) { continue; }
					if (b.IncludedInDialog)
					{
						b.Visible = true;
						b.InteractiveEnabled = b.ButtonEnabled;
					}
					else
					{
						b.Visible = false;
						b.InteractiveEnabled = false;
					}
				}
			}
			else
			{
				foreach(SpinBuyButton b in Buttons)
				{
					if (b == null) { continue; }
					b.Visible = false;
					b.InteractiveEnabled = false;
				}
			}
			
			DialogBottom.Visible = value;
	    }
	}
	#endregion

	#region -------- E V E N T   H A N D L I N G --------

	private void OnLoaded(TEvent e)
	{
		this.Visible = false;
	}
	
	private void OnBuyOffer(TEvent e)
	{
		ElreviaEvent elreviaEvent = e as ElreviaEvent;
		// The event must be an ElreviaEvent, or the cast gives null and this line throws.
		this.Game = elreviaEvent.Game;

		this.DispatchEvent(new OverlayEvent(OverlayEventTypes.SHOW_MASK));

		DialogBottom.enabled = true;

		for (int i = 0; i < Buttons.Count; i++)
		{
			if (Buttons[i] == null) { continue; }
			// Each button's visibility follows its IncludedInDialog flag, whatever the dialog's
			// own Visible value is.
			Buttons[i].Visible = Buttons[i].IncludedInDialog;
			
			Buttons[i].Background.GetComponent<Sprite2D>().enabled = true;

			if (Buttons[i] != null && Buttons[i].OnShowCallback != null)
			{
				Buttons[i].OnShowCallback(Buttons[i]);
			}
			
			// The price label is refreshed when the list holds a button named "BUY". For example,
			// a SpinBuyPrice of 50 shows "50 POINTS".
			if(Buttons[i].name == "BUY"){
				PayButton.Text.text = Game.SpinBuyPrice+" POINTS";//UI Element updated to reflect correct spin buy price
			}
		}
		
		this.RepositionButtons();

		// Sends an ATTACH action for the "matrix" element, carrying a GET_MATRIX_BOUNDS query
		// object that references this dialog.
		this.DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "matrix", "GET_MATRIX_BOUNDS", new SPOverlayPosQueryAction("GET_MATRIX_BOUNDS", this)));
	}
	
	public void MakeVisibleAndPlaySound()
	{
		// Shows the dialog, restacks it and plays the offer sound.
		this.Visible = true;
		this.RepositionButtons();
		this.DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "BUY_SPIN_OFFER"));
	}
	
	private void OnGameOver(TEvent e)
	{
		this.Visible = false;
	}

//	INVOKE: *[ElementID], REMOVE_BUTTON, name
	private void OnInvokeButtonAction(TEvent e)
	{
		ActionEvent evt = e as ActionEvent;

		// Actions pass this check when they name no element or name this dialog's ID.
		if (evt.Element != null && evt.Element != this.ID)
		{
			return;
		}

		switch (evt.Action)
		{
			case "REMOVE_BUTTON" :
			{
				this.RemoveButton((string)evt.ActionArgs);
				this.RepositionButtons();
				break;
			}

			case "ADD_BUTTON" : 
			{
				Dictionary<string, object> props = evt.ActionArgs as Dictionary<string, object>;
				string name = props["name"] as string;
				string text = props["text"] as string;
				// "index" is optional and defaults to -1, which appends. The other keys are read
				// with the indexer, which throws KeyNotFoundException when a key is missing.
				int index = (props.ContainsKey("index")) ? (int)props["index"] : -1;
				SpinBuyButtonOnShowCallback onShow = props["onShow"] as SpinBuyButtonOnShowCallback;
				EventListenerCallback onClick = props["onClick"] as EventListenerCallback;
				this.AddButton(name, text, index, onShow, onClick);
				this.RepositionButtons();
				// The dialog is hidden after an addition, so newly added buttons appear only on
				// the next show.
				this.Visible = false;
				break;
			}

			case "HIDE_BUTTON" :
			{
				for (int i = 0; i < Buttons.Count; i++)
				{
					if (Buttons[i] != null && evt.ActionArgs is string)
					{
						string name = (string)evt.ActionArgs;
						if (Buttons[i].name == name)
						{
							Buttons[i].IncludedInDialog = false;
						}

						// Reapplies the current dialog visibility, so a button whose flag has just
						// changed is hidden or shown at once.
						this.Visible = this.Visible;//refresh visibility layout		
					}
				}

				this.RepositionButtons();
				break;
			}

			case "SHOW_BUTTON" :
			{
				for (int i = 0; i < Buttons.Count; i++)
				{
					if (Buttons[i] != null && evt.ActionArgs is string)
					{
						string name = (string)evt.ActionArgs;
						if (Buttons[i].name == name)
						{
							Buttons[i].IncludedInDialog = true;
						}
						
						this.Visible = this.Visible;//refresh visibility layout
					}
				}

				this.RepositionButtons();
				break;
			}

			case "DEACTIVATE_BUTTON":
			{
				for (int i = 0; i < Buttons.Count; i++)
				{
					if (Buttons[i] != null && evt.ActionArgs is string)
					{
						string name = (string)evt.ActionArgs;
						UnityEngine.Debug.Log("Deactivating button: "+name);

						if (Buttons[i].name == name)
						{
							// Disabling also sends an UP event to a hovered button and plays
							// background animation 0.
							Buttons[i].ButtonEnabled = false;
						}
					}
				}
				break;
			}

			case "ACTIVATE_BUTTON" :
			{
				for (int i = 0; i < Buttons.Count; i++)
				{
					if (Buttons[i] != null && evt.ActionArgs is string)
					{
						string name = (string)evt.ActionArgs;
						
						if (Buttons[i].name == name)
						{
							UnityEngine.Debug.Log("Activating button: "+name);
							Buttons[i].ButtonEnabled = true;
						}
					}
				}
				break;
			}
		}
	}
	
	private void DoSelectBuy(TEvent e)
	{
		// Requires Game, so it must run after a BUY_OFFER event. The SELECT event carries
		// "BUY_SPIN" and the current price.
		this.DispatchEvent(new DisplayEvent(DisplayEventTypes.SELECT, this.ID, "BUY_SPIN", Game.SpinBuyPrice));
        this.DispatchEvent(new OverlayEvent(OverlayEventTypes.HIDE_MASK));
		this.DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "BUY_SPIN_BUTTON"));
	}

	private void DoSelectPass(TEvent e)
    {
		// Sends the same mask and sound events as buying, but the SELECT event carries "PASS_SPIN"
		// and no price.
		this.DispatchEvent(new DisplayEvent(DisplayEventTypes.SELECT, this.ID, "PASS_SPIN"));
        this.DispatchEvent(new OverlayEvent(OverlayEventTypes.HIDE_MASK));
		this.DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "BUY_SPIN_BUTTON"));
	}
	
	private void OnButtonClicked(TEvent evt)
	{
		// Attached to every added button, so any activation closes the dialog.
		this.Visible = false;
	}
	#endregion
}
