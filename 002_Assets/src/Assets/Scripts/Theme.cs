using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Theme : MonoEventDispatcher 
{
	private AudioSource MusicTheme { get; set; }
	
	/// <summary>
	/// Initializes this instance.
	/// </summary>
    protected override void Awake()
	{
        base.Awake();

		//get the audio source attached. 
		MusicTheme = GetComponent(typeof(AudioSource)) as AudioSource;
		
		// A missing preference counts as enabled.
		bool music_enabled = PlayerPrefs.GetInt("MUSIC_ENABLED", 1) > 0;
		if(music_enabled) {
			// Called directly with null; neither handler reads its argument.
			OnUnMute(null);
		} else {
			OnMute(null);
		}
		
		//make sure all event listeners are good to go.
		Reset();
    }

	/// <summary>
	/// Makes sure all event listeners are set up and ready to go. 
	/// </summary>
	public void Reset()
	{
		//set up event listeners for music/fx toggling.
		AddEventListener(SoundEventTypes.MUTE_MUSIC, OnMute);
		AddEventListener(SoundEventTypes.UNMUTE_MUSIC, OnUnMute);
	}

	/// <summary>
	/// Mutes the theme music.
	/// </summary>
	/// <param name="e">E.</param>
	private void OnMute(TEvent e)
	{
		// Pauses instead of stopping. isPlaying then reads false, so OnUnMute plays again.
		MusicTheme.Pause();
	}
	
	/// <summary>
	/// Unmutes the theme music.
	/// </summary>
	/// <param name="e">E.</param>
	private void OnUnMute(TEvent e)
	{	
		// Keeps an unmute from restarting music that is already playing.
		if (!MusicTheme.isPlaying)
			MusicTheme.Play();		
	}
}
