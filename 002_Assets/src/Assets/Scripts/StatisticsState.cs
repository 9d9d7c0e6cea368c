/*
 * Shows four lifetime statistics read from PlayerPrefs, with left-aligned names and right-aligned
 * values. Awake fills Data. OnLoad then builds one pair of Text2D rows for each entry under the
 * header and lays them out. OnEnter reads PlayerPrefs again into those same rows, so OnLoad must
 * have run before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StatisticsState : ElreviaMenuState
{
	public string[] labels;
	public string[] values;
	
    private string[] Labels { get { return labels; } set { labels = value; } }
	private string[] Values { get { return values; } set { values = value; } }
	
	
	private List<KeyValuePair<Text2D, Text2D>> Elements { get; set; }
	private Dictionary<string, string> Data { get; set; }
	
	private Sprite2DButton mClearButton;

    protected override void Awake()
	{
        base.Awake();
		
		// A missing key reads as 0. Each value is kept as a string so it can go straight into a
		// Text2D label.
		Data = new Dictionary<string, string>();
		Data.Add("Games Played",PlayerPrefs.GetInt("STATISTIC.GAMES_PLAYED", 0)+string.Empty);
		Data.Add("Challenges Won",PlayerPrefs.GetInt("STATISTIC.CHALLENGES_WON", 0)+string.Empty);
		Data.Add("Total Score",PlayerPrefs.GetInt("STATISTIC.TOTAL_POINTS_EARNED", 0)+string.Empty);
		Data.Add("Highest Score",PlayerPrefs.GetInt("STATISTIC.HIGHEST_SCORE", 0)+string.Empty);
    }
	
	/// <summary>
    /// Initiatizes the state with it's loader.
    /// </summary>
    public override IEnumerator OnLoad ()
	{
		AssetLoader loader = AssetLoader.Instance;
		
		// Waits for the base load to finish before building anything on top of it.
		yield return loader.StartCoroutine(base.OnLoad());

		CreateLargeElreviaLogo();
		CreateHeader();
		LoadElements();
		Layout();
    }
	
	public override void OnEnter (IGameState previous) {
		base.OnEnter(previous);
	
		// Data is rebuilt on every entry so that totals changed since the last visit show up.
		Data = new Dictionary<string, string>();
		Data.Add("Games Played",PlayerPrefs.GetInt("STATISTIC.GAMES_PLAYED", 0)+string.Empty);
		Data.Add("Challenges Won",PlayerPrefs.GetInt("STATISTIC.CHALLENGES_WON", 0)+string.Empty);
		Data.Add("Total Score",PlayerPrefs.GetInt("STATISTIC.TOTAL_POINTS_EARNED", 0)+string.Empty);
		Data.Add("Highest Score",PlayerPrefs.GetInt("STATISTIC.HIGHEST_SCORE", 0)+string.Empty);
		
		int count = 0;
		foreach (KeyValuePair<string, string> pair in Data) {
			// Rows are paired with entries by position, so Elements must hold at least Data.Count
			// pairs.
			KeyValuePair<Text2D, Text2D> current = Elements[count];
			
			current.Key.Text.text = pair.Key;
			current.Value.Text.text = pair.Value;
			
			count++;
		}
	}
	
	private void LoadElements() {
		Elements = new List<KeyValuePair<Text2D,Text2D>>(Data.Count);
		for (int i = 0; i < Data.Count; i++) {
			GameObject labelObj = Instantiate(LabelPrefab) as GameObject;
			Text2D label = labelObj.GetComponent(typeof(Text2D)) as Text2D;
			labelObj.name = "Label "+i;
			label.Transform.parent = Transform;
			
			GameObject valueObj = Instantiate(LabelPrefab) as GameObject;
			Text2D value = valueObj.GetComponent(typeof(Text2D)) as Text2D;
			valueObj.name = "Value "+i;
			value.Transform.parent = Transform;
			
			Elements.Add(new KeyValuePair<Text2D, Text2D>(label, value));
		}
	}
	
	/// <summary>
	/// Centres the rows in the space between the header's bottom and the screen's bottom. For
	/// example, take a header at Y 300 with height 40, a screen 800 high, four rows 30 high and a
	/// margin of 10. The gap is then 680, and remaining is 680 - 120 - 30 = 530. The first row
	/// lands at 300 - (40 + 530 + 30) / 2 = 0, which leaves 265 free above and below.
	/// </summary>
	private void Layout() {
		float y = Screen.height / 2 + Logo.offset.y * 2 - ButtonVerticalMargin;
		y = ( y - ButtonVerticalMargin - (Header.Height / 2) );
		Header.Y = y;
		
		y = Header.Y - (Header.Height / 2);
		float b = -Screen.height / 2;
		int elements = Elements.Count;
		// Row height comes from the first label, so Elements must not be empty.
		float elementHeight = Elements.ElementAt(0).Key.renderer.bounds.size.y;
		float remaining = Mathf.Abs(y - b) - (elements * elementHeight) - ((elements-1) * (ButtonVerticalMargin));
		
		y = Header.Y - (Header.Height + remaining + elementHeight) / 2;
		
		int index = 0;
		foreach (KeyValuePair<Text2D, Text2D> element in Elements) {
			Text2D label = element.Key;
			Text2D value = element.Value;
			
			KeyValuePair<string, string> data = Data.ElementAt(index);
			
			label.Text.anchor = TextAnchor.MiddleLeft;
			value.Text.anchor = TextAnchor.MiddleRight;
			label.Label = data.Key;
			value.Label = data.Value;
			label.X = -Screen.width / 2 + 40;
			value.X = Screen.width / 2 - 40;
			label.Y = y;
			value.Y = y;
			
			index++;
			y -= elementHeight + ButtonVerticalMargin;
		}
	}
}
