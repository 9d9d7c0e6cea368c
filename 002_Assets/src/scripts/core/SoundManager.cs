/*
 * Keeps a table of named AudioSources, each an instantiated asset parented under this object. The
 * sounds are driven by events this dispatcher listens for: LOAD adds a source, PLAY starts one,
 * VOLUME sets the volume of every source, and MUTE and UNMUTE toggle muting. Volume is kept in
 * PlayerPrefs under SOUND_VOLUME, and the mute state is read from SOUND_ENABLED in Awake.
 * LoadSounds loads the sound assets listed in XML one after another and then dispatches
 * LOAD_COMPLETE, VOLUME and MUTE or UNMUTE so listeners learn the current state. Pause and Resume
 * remember which sources were playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

/// <summary>
/// Basic sound manager that loads sounds and allows for trigger started through events.
/// </summary>
public class SoundManager : MonoEventDispatcher {

    private static readonly string XML_NODE_SOUND = "sound";
    private static readonly string XML_ATTRIBUTE_LEVEL = "level";
    private static readonly string XML_ATTRIBUTE_ID = "id";
    
    private Dictionary<string, AudioSource> mSounds;
    private float mVolume;
    private bool mMute;
    private List<AudioSource> mPausedSounds;

    private Dictionary<string, AudioSource> Sounds {
        get { return this.mSounds; }
        set { this.mSounds = value; }
    }
    private float Volume {
        get { return this.mVolume; }
        // Each assignment is saved to PlayerPrefs and pushed to every source already loaded.
        // OnSoundLoad applies it to sources added later, while LoadSounds does not set it on the
        // sources it adds.
        set {
            this.mVolume = value;
            PlayerPrefs.SetFloat("SOUND_VOLUME", value);
            foreach (AudioSource source in Sounds.Values) source.volume = value;
        }
    }
    private bool Mute {
        get { return this.mMute; }
        set {
            this.mMute = value;
            // Muting stops playing sources rather than pausing them, and unmuting does not restart
            // anything.
            if (value == true) {
                foreach (AudioSource source in Sounds.Values) {
                    if (source.isPlaying) source.Stop();
                }
            }
        }
    }
    private List<AudioSource> PausedSounds {
        get { return this.mPausedSounds; }
        set { this.mPausedSounds = value; }
    }

    protected override void Awake() {
        base.Awake();

        // The dictionary must exist before Volume and Mute are assigned, because both setters walk
        // Sounds.Values.
        Sounds = new Dictionary<string, AudioSource>();
        Volume = PlayerPrefs.GetFloat("SOUND_VOLUME", 1.0f);
        // A stored 0 means muted; when the key is missing the default of 1 leaves sound on.
        Mute = (PlayerPrefs.GetInt("SOUND_ENABLED", 1) == 0);

        AddEventListener(SoundEventTypes.LOAD, OnSoundLoad);
        AddEventListener(SoundEventTypes.PLAY, OnSoundPlay);
        AddEventListener(SoundEventTypes.VOLUME, OnSoundVolume);
        AddEventListener(SoundEventTypes.MUTE, OnSoundMute);
        AddEventListener(SoundEventTypes.UNMUTE, OnSoundUnmute);
        // INIT is dispatched only after all listeners are registered.
        DispatchEvent(new SoundEvent(SoundEventTypes.INIT));
    }

    public IEnumerator LoadSounds(XmlNode node) {
        if (node == null) throw new InvalidOperationException("Xml node cannot be null.");
        if (node.NodeType != XmlNodeType.Element) {
            throw new XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
        }
        if (!node.HasChildNodes) throw new XmlException("Unable to find exspected child nodes in node \"" + node.Name + "\".");
        
        XmlElement xSounds = (node as XmlElement);

        double level;
        // A level attribute that does not parse as a number is ignored instead of throwing.
        if (xSounds.HasAttribute(XML_ATTRIBUTE_LEVEL) && !PlayerPrefs.HasKey("SOUND_VOLUME") && double.TryParse(xSounds.GetAttribute(XML_ATTRIBUTE_LEVEL), out level)) {
            Volume = (float)level;
        }

        AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;

        // GetElementsByTagName matches sound elements at any depth below this node, not just its
        // direct children.
        XmlNodeList xmlSounds = xSounds.GetElementsByTagName(XML_NODE_SOUND);
        foreach (XmlNode nSound in xmlSounds) {
            XmlElement sound = (nSound as XmlElement);

            if (sound.HasAttribute(XML_ATTRIBUTE_ID)) {
                AssetLoadEvent evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, "sounds.unity3d", sound.GetAttribute(XML_ATTRIBUTE_ID));
                // Each load is awaited before the next starts, so sounds load one at a time in
                // document order. DoLoadAsset fills evt.Asset.
                yield return loader.StartCoroutine(loader.DoLoadAsset(evt));
    
                GameObject asset = Instantiate(evt.Asset) as GameObject;
                asset.name = sound.GetAttribute(XML_ATTRIBUTE_ID);
                asset.transform.parent = transform;

                AudioSource src = asset.audio;

                // Add throws on a duplicate id, unlike OnSoundLoad, which skips ids that are
                // already present.
                Sounds.Add(asset.name, src);
            }
        }

        DispatchEvent(new SoundEvent(SoundEventTypes.LOAD_COMPLETE));
        DispatchEvent(new SoundEvent(SoundEventTypes.VOLUME, null, null, Volume));
        DispatchEvent(new SoundEvent(Mute ? SoundEventTypes.MUTE : SoundEventTypes.UNMUTE));
    }

    public void Pause() {
        // Only sources playing at this moment are recorded, so Resume restarts exactly those.
        PausedSounds = new List<AudioSource>();
        
        foreach(AudioSource source in Sounds.Values) {
            if (source.isPlaying) {
                source.Pause();
                PausedSounds.Add(source);
            }
        }
    }
    public void Resume() {
        if (PausedSounds != null) {
            foreach(AudioSource source in PausedSounds) {
                source.Play();
            }
            // Clearing the list makes a second Resume, or a Resume without a Pause, do nothing.
            PausedSounds = null;
        }
    }

    public float GetSoundDuration(string sound) {
        // An unknown id throws KeyNotFoundException.
        return Sounds[sound].clip.length;
    }

    private void OnSoundLoad(TEvent e) {
        SoundEvent evt = (e as SoundEvent);

        // A LOAD for an id that already exists is ignored. A new source gets the current Volume
        // straight away.
        if (!Sounds.ContainsKey(evt.ID)) {
            GameObject asset = Instantiate(evt.Source) as GameObject;
            asset.name = evt.ID;
            asset.transform.parent = transform;
            Sounds.Add(evt.ID, asset.audio);
            asset.audio.volume = Volume;
        }
    }
    private void OnSoundVolume(TEvent e) {
        if (!(e is SoundEvent)) return;

        SoundEvent evt = (e as SoundEvent);
        Volume = (float)evt.Volume;
    }
    private void OnSoundMute(TEvent e) {
        Mute = true;

        if (PausedSounds != null) {
            foreach(AudioSource source in PausedSounds) {
                // Paused sources are silenced here so that a Resume while muted plays them at zero
                // volume; OnSoundUnmute restores Volume.
                source.volume = 0;
            }
        }
    }
    private void OnSoundUnmute(TEvent e) {
        Mute = false;

        if (PausedSounds != null) {
            foreach(AudioSource source in PausedSounds) {
                source.volume = Volume;
            }
        }
    }
    private void OnSoundPlay(TEvent e) {
        if (!(e is SoundEvent)) return;

        SoundEvent evt = (e as SoundEvent);
        // Unknown ids, and any request while muted, are ignored without an error.
        if (Sounds.ContainsKey(evt.ID) && !Mute) {
            AudioSource s = Sounds[evt.ID];
            // Playback starts 0.06 seconds into the clip, because samples per second times 0.06
            // gives the offset. At 44100 Hz this is FloorToInt(2646.0) = 2646 samples.
            s.timeSamples = Mathf.FloorToInt(s.clip.frequency * 0.06f);
            s.Play();
        }
    }
}
