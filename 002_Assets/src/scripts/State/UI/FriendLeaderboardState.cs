/*
 * Shows a paged leaderboard menu. On load it builds five navigation buttons along the bottom edge,
 * plus as many entry slots as fit in the screen height. On each entry it clears its page cache and
 * asks for page 0. A page not yet cached is requested by dispatching a request event that carries
 * an auth message and a leaderboard message. The response handler sorts the entries, caches them
 * under the returned offset, records the player's rank and the total, and fills the slots. Cached
 * pages are redrawn with no request. An error or an empty page opens a popup whose confirmation
 * dispatches a back event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class FriendLeaderboardState : ElreviaMenuState
{
	public GameObject leaderboardSlotPrefab;
	public Sprite2DButton pageButtonPrefab;
	public Sprite2DButton topButtonPrefab;
	public Sprite2DButton myProfileButtonPrefab;
	
	/// <summary>
	/// Page cache keyed by the offset reported in each response; a page found here is shown without
	/// a new request.
	/// </summary>
	private Dictionary<int, List<ElreviaLeaderboardEntry>> mPages;
	private List<ElreviaLeaderboardEntry> mCurrent;
	
	/// <summary>
	/// Fixed for the life of the state; its length is both the page size sent in requests and the
	/// divisor in the offset math.
	/// </summary>
	private ElreviaLeaderboardSlot[] mSlots;

	/// <summary>
	/// Index of the page last drawn by UpdateCurrentPage; scroll up and down step from it.
	/// </summary>
	private int mPageIndex;
	private int mUserRank;
	private int mTotalEntries;
	
	private Sprite2DButton mTopButton;
	private Sprite2DButton mBottomButton;
	private Sprite2DButton mScrollUpButton;
	private Sprite2DButton mScrollDownButton;
	private Sprite2DButton mMyProfileButton;
	
	private GameObject LeaderboardSlotPrefab
	{
		get { return this.leaderboardSlotPrefab; }
		set { this.leaderboardSlotPrefab = value; }
	}
	
	private Sprite2DButton PageButtonPrefab
	{
		get { return this.pageButtonPrefab; }
	}
	
	private Sprite2DButton TopButtonPrefab
	{
		get { return this.topButtonPrefab; }
	}
	
	private Sprite2DButton MyProfileButtonPrefab
	{
		get { return this.myProfileButtonPrefab; }
	}
	
	private Dictionary<int, List<ElreviaLeaderboardEntry>> Pages
	{
		get { return this.mPages; }
		set { this.mPages = value; }
	}
	
	private List<ElreviaLeaderboardEntry> Current
	{
		get { return this.mCurrent; }
		set { this.mCurrent = value; }
	}
	
	private ElreviaLeaderboardSlot[] Slots
	{
		get { return this.mSlots; }
		set { this.mSlots = value; }
	}
	
	private int PageIndex
	{
		get { return this.mPageIndex; }
		set { this.mPageIndex = value; }
	}
	
	private int UserRank
	{
		get { return this.mUserRank; }
		set { this.mUserRank = value; }
	}
	
	private int TotalEntries
	{
		get { return this.mTotalEntries; }
		set { this.mTotalEntries = value; }
	}
	
	private Sprite2DButton TopButton
	{
		get { return this.mTopButton; }
		set { this.mTopButton = value; }
	}
	
	private Sprite2DButton BottomButton
	{
		get { return this.mBottomButton; }
		set { this.mBottomButton = value; }
	}
	
	private Sprite2DButton ScrollUpButton
	{
		get { return this.mScrollUpButton; }
		set { this.mScrollUpButton = value; }
	}
	
	private Sprite2DButton ScrollDownButton
	{
		get { return this.mScrollDownButton; }
		set { this.mScrollDownButton = value; }
	}
	
	private Sprite2DButton MyProfileButton
	{
		get { return this.mMyProfileButton; }
		set { this.mMyProfileButton = value; }
	}
	
	private int TopOffset
	{
		// The numerator reduces to -UserRank, so this is floor(-UserRank/slots)+1. For rank 25 and
		// 8 slots: -3.125 floors to -4, plus 1 gives -3.
		get { return Mathf.FloorToInt((-TotalEntries-(UserRank-TotalEntries))/(float)Slots.Length)+1;}
	}
	private int BottomOffset
	{
		// For 100 entries, rank 25 and 8 slots: 75/8 = 9.375 rounds to 9. With the player's page
		// as 0, this is the last page index.
		get { return Mathf.RoundToInt((TotalEntries-UserRank)/(float)Slots.Length);}
	}
	
	public override IEnumerator OnLoad()
	{
		// Both listeners accept only user-leaderboard messages, so replies to other requests do
		// not reach this state.
		this.AddEventListener( JSONEventTypes.RESPONSE, OnResponse, ElreviaJSONMessageTypes.USER_LB );
		this.AddEventListener( JSONEventTypes.ERROR, OnError, ElreviaJSONMessageTypes.USER_LB );
				
		AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;
		yield return loader.StartCoroutine(base.OnLoad());

		CreateSmallElreviaLogo();
		CreateHeader();
		// LoadControls must run before Layout and LoadAndLayoutSlots, because both read the button
		// heights.
		LoadControls();
		Layout();
		LoadAndLayoutSlots();
	}
	
	public override void OnEnter( IGameState previous )
	{
		base.OnEnter( previous );
		// Discards pages from any earlier visit. Rank and total stay 0 until the first response
		// arrives.
		Pages = new Dictionary<int, List<ElreviaLeaderboardEntry>>();
		Current = null;
		TotalEntries = 0;
		UserRank = 0;
		ScrollToPlayer();
	}
	
	private void LoadControls()
	{
		Sprite2DButton b = Instantiate(TopButtonPrefab) as Sprite2DButton;
		b.name = "top button";
		b.Transform.parent = Transform;
		b.AddEventListener( ButtonEventTypes.DOWN, OnGotoTop );
		this.TopButton = b;
		
		b = Instantiate(TopButtonPrefab) as Sprite2DButton;
		b.name = "bottom button";
		b.Transform.parent = Transform;
		// The top-button prefab is reused for the bottom button and turned 180 degrees so it
		// points the other way.
		b.Transform.Rotate(new Vector3( 0, 0, 180 ) );
		b.AddEventListener( ButtonEventTypes.DOWN, OnGotoBottom );
		this.BottomButton = b;
		
		b = Instantiate(PageButtonPrefab) as Sprite2DButton;
		b.name = "scroll up button";
		b.Transform.parent = Transform;
		b.AddEventListener( ButtonEventTypes.DOWN, OnScrollUp );
		this.ScrollUpButton = b;
		
		b = Instantiate(PageButtonPrefab) as Sprite2DButton;
		b.name = "scroll down button";
		b.Transform.parent = Transform;
		b.Transform.Rotate(new Vector3( 0, 0, 180 ) );
		b.AddEventListener( ButtonEventTypes.DOWN, OnScrollDown );
		this.ScrollDownButton = b;
		
		b = Instantiate(MyProfileButtonPrefab) as Sprite2DButton;
		b.name = "my profile button";
		b.Transform.parent = Transform;
		b.AddEventListener( ButtonEventTypes.DOWN, OnGotoMe );
		this.MyProfileButton = b;
	}
	
	private void LoadAndLayoutSlots()
	{
		// calculate the vertical space available
		float top = Screen.height/2+Logo.offset.y*2-ButtonVerticalMargin;
		// The lower limit sits 20 units above the screen's bottom edge, plus the height of the
		// tallest button.
		float bot = -Screen.height/2+20+Mathf.Max(MyProfileButton.Height, TopButton.Height, ScrollUpButton.Height);
		float height = Mathf.Abs(top-bot);
		
		// instantiate the first leaderboard slot.
		GameObject slot = Instantiate( this.LeaderboardSlotPrefab ) as GameObject;
		slot.name = "Slot " + 0;
		slot.transform.parent = transform;
		// configure for loading.
		ElreviaLeaderboardSlot handle = slot.GetComponent(typeof(ElreviaLeaderboardSlot)) as ElreviaLeaderboardSlot;
		handle.RankLabel = string.Empty;
		handle.ScoreLabel = string.Empty;
		handle.NameLabel = "Loading...";
		handle.gameObject.SetActiveRecursively(true);
		
		// compute the number of slots that can fit in height.
		int slotCount = Mathf.FloorToInt(height/(handle.Height+ButtonVerticalMargin));
		// Spreads the whole height evenly across the slots, so the gap can exceed slot height plus
		// margin.
		float offset = height/slotCount;
		float currentPoint = top-ButtonVerticalMargin-handle.Height/2;
		
		Slots = new ElreviaLeaderboardSlot[slotCount];
		Slots[0] = handle;
		
		handle.Y = Mathf.FloorToInt(currentPoint);
		currentPoint-=offset;
		
		for(int i = 1; i < slotCount; i++)
		{
			// for each free slot make a game object, set the name, add it to a list.
			slot = Instantiate( LeaderboardSlotPrefab ) as GameObject;
			slot.name = "Slot " + i;
			handle = slot.GetComponent( typeof(ElreviaLeaderboardSlot)) as ElreviaLeaderboardSlot;
			handle.Transform.parent = Transform;
			
			Slots[i] = handle;
			handle.Y = Mathf.FloorToInt(currentPoint);
			currentPoint-=offset;
			handle.RankLabel = string.Empty;
			handle.ScoreLabel = string.Empty;
			handle.NameLabel = "Loading...";
			// Only the first slot starts visible, showing "Loading..."; the others stay hidden
			// until UpdateCurrentPage fills them.
			handle.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void Layout()
	{
		Header.Y = Mathf.FloorToInt(Screen.height/2);
		
		// layout the buttons
		// top, scroll up, scroll down, bottom, profile.
		
		float offset = 10 + Mathf.Max(MyProfileButton.Height, TopButton.Height, ScrollUpButton.Height)/2;
		// Screen.width/6 is integer division. Buttons sit at -2x, -x, 0, x and 2x; for width 960
		// that is -320, -160, 0, 160 and 320.
		float x = Screen.width/6;
		TopButton.X = -2*x;
		TopButton.Y = Mathf.FloorToInt(-Screen.height/2 + offset);
		
		ScrollUpButton.X = -1*x;
		ScrollUpButton.Y = Mathf.FloorToInt(-Screen.height/2 + offset);
		
		BottomButton.X = 2*x;
		BottomButton.Y = Mathf.FloorToInt(-Screen.height/2 + offset);
		
		ScrollDownButton.X = 1*x;
		ScrollDownButton.Y = Mathf.FloorToInt(-Screen.height/2 + offset);
		
		MyProfileButton.X = 0;
		MyProfileButton.Y = Mathf.FloorToInt(-Screen.height/2 + offset);
	}
	
	public void OnGotoTop( TEvent e )
	{
		RequestScrollToIndex( TopOffset );
	}
	
	public void OnGotoBottom( TEvent e )
	{
		RequestScrollToIndex( BottomOffset );
	}
	
	public void OnScrollUp( TEvent e )
	{
		RequestScrollToIndex( PageIndex - 1 );
	}
	
	public void OnScrollDown( TEvent e )
	{
		RequestScrollToIndex( PageIndex + 1 );
	}
	
	public void OnGotoMe( TEvent e )
	{
		ScrollToPlayer();
	}
		
	public void ScrollToPlayer()
	{
		// Index 0 is the player's own page; the top and bottom offsets count pages from it.
		RequestScrollToIndex( 0 );
	}
	
	public void RequestScrollToIndex( int index )
	{
		// A cached page is drawn at once. Otherwise every slot shows "Loading..." until OnResponse
		// draws the page.
		if( Pages.ContainsKey(index) )
		{
			Current = Pages[index];
			UpdateCurrentPage(index);
		}
		else
		{
			foreach( ElreviaLeaderboardSlot slot in Slots )
			{
				slot.RankLabel = string.Empty;
				slot.ScoreLabel = string.Empty;
				slot.NameLabel = "Loading...";
			}

			// Sends the slot count and the requested index. The reply is cached under the offset
			// it reports.
			ElreviaJSONUserLBMessage m = new ElreviaJSONUserLBMessage(Slots.Length,index); 
			DispatchEvent (new ElreviaJSONEvent(JSONEventTypes.REQUEST, new ElreviaJSONBaseMessage[] {
				new ElreviaJSONUserAuthMessage(SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.DeviceID,SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.Fingerprint),
				m
			}));
		}
	}
	
	public void UpdateCurrentPage( int index )
	{
		PageIndex = index;
		Debug.Log( "User Rank: " + UserRank );
		for( int i = 0; i < Slots.Length; i++ )
		{
			// Slots past the page's entry count are hidden, so a short last page leaves no empty
			// rows.
			if( i < Current.Count )
			{
				Slots[i].NameLabel  = Current[i].Username;
				Slots[i].RankLabel  = Current[i].Rank;
				Slots[i].ScoreLabel = Current[i].Score;
				Slots[i].gameObject.SetActiveRecursively(true);
				
				int rank;
				// Highlight is set only when the rank text parses as an integer. Otherwise the
				// slot keeps whatever highlight it had before.
				if( int.TryParse( Current[i].Rank, out rank ) )
				{	
					Slots[i].Highlight( rank == UserRank);
				}
			}
			else
			{
				Slots[i].gameObject.SetActiveRecursively(false); 
			}
		}
		
		Debug.Log ("Page Index: "+PageIndex + "\nTop Offset: "+TopOffset+"\nBot Offset: "+BottomOffset);
		
		// At or above the top offset, both the scroll-up and top buttons are hidden. The bottom
		// check below does the same for scroll-down and bottom.
		if( PageIndex <= TopOffset )
		{
			ScrollUpButton.GameObject.SetActiveRecursively(false);
			TopButton.GameObject.SetActiveRecursively(false);
		}
		else
		{
			ScrollUpButton.GameObject.SetActiveRecursively(true);
			TopButton.GameObject.SetActiveRecursively(true);
		}
		
		if( PageIndex >= BottomOffset)
		{
			ScrollDownButton.GameObject.SetActiveRecursively(false);
			BottomButton.GameObject.SetActiveRecursively(false);
		}
		else
		{
			ScrollDownButton.GameObject.SetActiveRecursively(true);
			BottomButton.GameObject.SetActiveRecursively(true);
		}
	}
	
	private void OnResponse( TEvent e )
	{
	     ElreviaJSONEvent evt = e as ElreviaJSONEvent;
		 // Reads only the first message in the event and treats it as the leaderboard reply.
		 ElreviaJSONUserLBMessage lb = evt.Messages[0] as ElreviaJSONUserLBMessage;
		Debug.Log( lb );
		List<ElreviaLeaderboardEntry> list = new List<ElreviaLeaderboardEntry>();
		for( int i = 0; i < lb.PlayerEntries.Length; i++ )
		{
			list.Add( lb.PlayerEntries[i] );
		}
		
		// Sorts with the entries' default comparison, which sets the slot order.
		list.Sort();
		
		Pages[ lb.Offset ] = list;
		Current = list;
		
		// Rank and total are stored before UpdateCurrentPage, which reads them for the highlight
		// and for the top and bottom offsets.
		UserRank = lb.PlayerRank;
		TotalEntries = lb.Total;
		
		if( list.Count > 0 )
		{
			UpdateCurrentPage(lb.Offset);
		}
		else
		{
			// An empty page is not cached as shown: it opens a popup, and confirming it leaves the
			// menu.
			ConfirmationPopup popup =  SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
			popup.Configure("There are no scores submitted.  Please play the Daily Challenge and submit a score.  Returning to Main Menu", "OK", null, new ConfimationCallback(OnUpdateFailedConfirmed));
			popup.Visible = true;
		}
	}
	
	private void OnError( TEvent e )
	{
		ConfirmationPopup  popup =  SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
		popup.Configure("Leaderboard failed to update, please check your network connection. Returning to Main Menu", "OK", null, new ConfimationCallback(OnUpdateFailedConfirmed));
		popup.Visible = true;
	}
	
	private void OnUpdateFailedConfirmed(bool confirmed)
	{
		ConfirmationPopup popup =  SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
		// Hides the popup before dispatching back, so it does not stay over the previous state.
		popup.Visible = false;
				
		DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.BACK));
	}
}
