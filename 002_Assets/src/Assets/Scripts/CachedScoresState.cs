/*
 * Shows the challenge manager's stored match scores as pages of slots, with top, bottom, page-up,
 * page-down and submit buttons along the bottom of the screen. OnLoad builds the buttons, places
 * them, and then fits as many slot instances as the space above them allows. OnEnter splits the
 * scores into pages sized to that slot count, so slots must already exist when the state is
 * entered. Every navigation button goes through RequestScrollToIndex, and UpdateCurrentPage fills
 * the slots and shows only the buttons that can move somewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CachedScoresState : ElreviaMenuState
{
	public ElreviaCachedScoreSlot slotPrefab;
	public Sprite2DButton pageButtonPrefab;
	public Sprite2DButton topButtonPrefab;
	public Sprite2DButton submitCacheButtonPrefab;

	private ElreviaCachedScoreSlot SlotPrefab { get { return slotPrefab; } }
	private Sprite2DButton PageButtonPrefab { get { return pageButtonPrefab; } }
	private Sprite2DButton TopButtonPrefab { get { return topButtonPrefab; } }
	private Sprite2DButton SubmitButtonPrefab { get { return submitCacheButtonPrefab; } }

	private Dictionary<int, List<ElreviaMatchScore>> mPages;
	private Dictionary<int, List<ElreviaMatchScore>> Pages { get { return mPages; } set { mPages = value; } }
	private List<ElreviaMatchScore> mCurrent;
	private List<ElreviaMatchScore> Current { get { return mCurrent; } set { mCurrent = value; } }
	private ElreviaCachedScoreSlot[] mSlots;
	private ElreviaCachedScoreSlot[] Slots { get { return mSlots; } set { mSlots = value; } }
	private int mPageIndex;
	private int PageIndex { get { return mPageIndex; } set { mPageIndex = value; } }
	private int mTotalEntries;
	private int TotalEntries { get { return mTotalEntries; } set { mTotalEntries = value; } }
	private Sprite2DButton mTopButton;
	private Sprite2DButton TopButton { get { return mTopButton; } set { mTopButton = value; } }
	private Sprite2DButton mBottomButton;
	private Sprite2DButton BottomButton { get { return mBottomButton; } set { mBottomButton = value; } }
	private Sprite2DButton mScrollUpButton;
	private Sprite2DButton ScrollUpButton { get { return mScrollUpButton; } set { mScrollUpButton = value; } }
	private Sprite2DButton mScrollDownButton;
	private Sprite2DButton ScrollDownButton { get { return mScrollDownButton; } set { mScrollDownButton = value; } }
	private Sprite2DButton mSubmitButton;
	private Sprite2DButton SubmitButton { get { return mSubmitButton; } set { mSubmitButton = value; } }

	/// <summary>
	/// Order matters here: LoadAndLayoutSlots reads the heights of the buttons made by LoadControls
	/// to decide how much room is left for slots.
	/// </summary>
	public override IEnumerator OnLoad()
	{
		AssetLoader loader = AssetLoader.Instance;
		yield return loader.StartCoroutine(base.OnLoad());

		CreateSmallElreviaLogo();
		
		CreateHeader();

		LoadControls();
		
		Layout();

		LoadAndLayoutSlots();
	}

	public override void OnEnter(IGameState previous)
	{
		base.OnEnter(previous);

		// Chunks scores into pages of Slots.Length entries. With 4 slots and 10 scores, pages 0
		// and 1 hold 4 each and page 2 holds 2; with 8 scores the last full page resets list to
		// null and no extra page is added.
		Pages = new Dictionary<int, List<ElreviaMatchScore>>();
		int i = 0;
		List<ElreviaMatchScore> list = null;
		foreach(ElreviaMatchScore score in ElreviaChallengeManager.Instance.Scores)
		{
			if(list == null)
				list = new List<ElreviaMatchScore>();

			list.Add(score);

			if(list.Count == Slots.Length)
			{
				Pages.Add(i, list);
				i++;
				list = null;
			}
		}

		// Adds a trailing partial page, or an empty page 0 when there are no scores, so Pages[0]
		// below always exists.
		if(list != null || i == 0) Pages.Add(i, list != null ? list : new List<ElreviaMatchScore>());

		Current = Pages[0];
		TotalEntries = ElreviaChallengeManager.Instance.Scores.Length;
		PageIndex = 0;

		RequestScrollToIndex(PageIndex);
	}

	/// <summary>
	/// The index must be a key of Pages (0 to Pages.Count - 1); the navigation buttons that would
	/// go past either end are hidden by UpdateCurrentPage.
	/// </summary>
	public void RequestScrollToIndex(int index)
	{
		Current = Pages[index];
		UpdateCurrentPage(index);
	}

	public void UpdateCurrentPage(int index)
	{
		PageIndex = index;

		// Slots past the end of a short last page are deactivated rather than cleared.
		for(int i = 0; i < Slots.Length; i++)
		{
			if(i < Current.Count)
			{
				Slots[i].gameObject.SetActiveRecursively(true);
				Slots[i].Score.Text.text = "Score: " + Current[i].Score;
				
				Slots[i].Challenge.Text.text = "Challenge: " + Current[i].ChallengeScore;
				Slots[i].Expire.Text.text = "Expires: " + Current[i].Expire.ToShortDateString() + " " + Current[i].Expire.ToShortTimeString();

				// Expiry colour: red once expired, yellow if it expires today, green otherwise.
				if(Current[i].IsExpired)
				{
					Slots[i].Expire.renderer.material.SetColor("_Color", Color.red);
				}
				else if(Current[i].WillExpireToday)
				{
					Slots[i].Expire.renderer.material.SetColor("_Color", Color.yellow);
				}
				else
				{
					Slots[i].Expire.renderer.material.SetColor("_Color", Color.green);
				}
			}
			else
			{
				Slots[i].gameObject.SetActiveRecursively(false);
			}
		}

		// On the first page there is nothing above, so top and page-up are hidden; the last page
		// likewise hides bottom and page-down. With a single page all four are hidden.
		if(PageIndex <= 0)
		{
			ScrollUpButton.GameObject.SetActiveRecursively(false);
			TopButton.GameObject.SetActiveRecursively(false);
		}
		else
		{
			ScrollUpButton.GameObject.SetActiveRecursively(true);
			TopButton.GameObject.SetActiveRecursively(true);
		}
		
		if(PageIndex >= Pages.Count-1)
		{
			ScrollDownButton.GameObject.SetActiveRecursively(false);
			BottomButton.GameObject.SetActiveRecursively(false);
		}
		else
		{
			ScrollDownButton.GameObject.SetActiveRecursively(true);
			BottomButton.GameObject.SetActiveRecursively(true);
		}

		// Submit is shown and usable only in online mode, checked again on every page change.
		SubmitButton.InteractiveEnabled = ElreviaChallengeManager.Instance.GameMode == ElreviaGameMode.ONLINE;
		SubmitButton.GameObject.SetActiveRecursively(SubmitButton.InteractiveEnabled);
	}

	private void LoadControls()
	{
		Sprite2DButton button;
		button = Instantiate(TopButtonPrefab) as Sprite2DButton;
		button.name = "top button";
		button.Transform.parent = this.Transform;
		button.AddEventListener(ButtonEventTypes.UP, OnGotoTop);
		TopButton = button;
		
		// The bottom button reuses the top prefab turned 180 degrees; the scroll-down button below
		// does the same with the page prefab.
		button = Instantiate(TopButtonPrefab) as Sprite2DButton;
		button.name = "bottom button";
		button.Transform.parent = this.Transform;
		button.Transform.Rotate(new Vector3(0f, 0f, 180f));
		button.AddEventListener(ButtonEventTypes.UP, OnGotoBottom);
		BottomButton = button;

		button = Instantiate(PageButtonPrefab) as Sprite2DButton;
		button.name = "scroll up button";
		button.Transform.parent = this.Transform;
		button.AddEventListener(ButtonEventTypes.UP, OnScrollUp);
		ScrollUpButton = button;
		
		button = Instantiate(PageButtonPrefab) as Sprite2DButton;
		button.name = "scroll down button";
		button.Transform.parent = this.Transform;
		button.Transform.Rotate(new Vector3(0f, 0f, 180f));
		button.AddEventListener(ButtonEventTypes.UP, OnScrollDown);
		ScrollDownButton = button;

		button = Instantiate(SubmitButtonPrefab) as Sprite2DButton;
		button.name = "submit button";
		button.Transform.parent = this.Transform;
		button.AddEventListener(ButtonEventTypes.UP, OnSubmit);
		SubmitButton = button;
	}

	private void LoadAndLayoutSlots()
	{
		// Slot area runs from just under the logo down to the tallest control button plus a 20
		// pixel gap above the screen bottom.
		float screenTop = Screen.height / 2 + (2f * Logo.offset.y) - ButtonVerticalMargin;
		float screenBottom = -Screen.height / 2 + 20 + Mathf.Max(new float[] { SubmitButton.Height, TopButton.Height, ScrollUpButton.Height });

		float screenHeight = Mathf.Abs(screenTop - screenBottom);
		
		// The first slot is made outside the loop so its height can be measured before the slot
		// count is known.
		ElreviaCachedScoreSlot tmp = Instantiate(SlotPrefab) as ElreviaCachedScoreSlot;
		tmp.name = "Slot " + 0;
		tmp.transform.parent = this.transform;
		
		tmp.Score.Text.text = string.Empty;
		tmp.Challenge.Text.text = string.Empty;
		tmp.Expire.Text.text = string.Empty;
		
		tmp.gameObject.SetActiveRecursively(true);

		// Worked example: 600 pixels of space, slot height 80 and margin 20 gives floor(600/100) =
		// 6 slots, spaced 100 apart.
		int count = Mathf.FloorToInt(screenHeight/(tmp.Height + ButtonVerticalMargin));
		
		float slotSpacing = screenHeight / count;
		float slotY = screenTop - ButtonVerticalMargin - (tmp.Height / 2);

		
		Slots = new ElreviaCachedScoreSlot[count];

		Slots[0] = tmp;

		tmp.Y = Mathf.FloorToInt(slotY);
		
		slotY -= slotSpacing;
		
		for(int i = 1; i < count; i++)
		{
			tmp = Instantiate(SlotPrefab) as ElreviaCachedScoreSlot;
			tmp.name = "Slot " + i;
			
			tmp.Transform.parent = this.Transform;
			
			Slots[i] = tmp;
			
			tmp.Y = Mathf.FloorToInt(slotY);
			
			slotY -= slotSpacing;
			
			tmp.Score.Text.text = string.Empty;
			tmp.Challenge.Text.text = string.Empty;
			tmp.Expire.Text.text = string.Empty;

			// Extra slots start hidden; UpdateCurrentPage turns on the ones that have a score.
			tmp.gameObject.SetActiveRecursively(false);
		}
	}

	private void Layout()
	{
		Header.Y = Mathf.FloorToInt(Screen.height / 2);
		float controlY = -Screen.height / 2 + 10 + Mathf.Max(new float[] { SubmitButton.Height, TopButton.Height, ScrollUpButton.Height }) / 2;

		// Screen.width is an int, so this divides in integers. At width 960, unit is 160 and the
		// buttons sit at -320, -160, 0, 160 and 320.
		float unit = Screen.width / 6;
		
		TopButton.X = -2 * unit;
		TopButton.Y = Mathf.FloorToInt(controlY);
		
		ScrollUpButton.X = -unit;
		ScrollUpButton.Y = Mathf.FloorToInt(controlY);
		
		BottomButton.X = 2 * unit;
		BottomButton.Y = Mathf.FloorToInt(controlY);

		ScrollDownButton.X = unit;
		ScrollDownButton.Y = Mathf.FloorToInt(controlY);
		
		SubmitButton.X = 0f;
		SubmitButton.Y = Mathf.FloorToInt(controlY);

		SubmitButton.InteractiveEnabled = ElreviaChallengeManager.Instance.GameMode == ElreviaGameMode.ONLINE;
	}

	public void OnGotoTop(TEvent e)
	{
		RequestScrollToIndex(0);
	}
	
	public void OnGotoBottom(TEvent e)
	{
		RequestScrollToIndex(Pages.Count - 1);
	}
	
	public void OnScrollUp(TEvent e)
	{
		RequestScrollToIndex(PageIndex - 1);
	}
	
	public void OnScrollDown(TEvent e)
	{
		RequestScrollToIndex(PageIndex + 1);
	}

	public void OnSubmit(TEvent e)
	{	
		this.DispatchEvent(new GameStateMachineEvent(
			GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "ScoreSubmissionResultsState"));
	}
}
