/*
 * Keeps a pool of floating texts. LoadConfig reads the "characters" and "instances" params, then
 * Init builds that many hidden clones into the Available queue, one per frame. Each SPAWN event
 * dequeues a clone, sets its text, colour and position, and moves it with an iTween tween whose
 * oncomplete is sent to the clone's GameObject. OnComplete puts an instance back at the end of the
 * queue. Init must finish before any spawn event arrives, because Available and Used are created
 * there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using UnityEngine;

public class FloatingTextManager : DisplayElement {
	#region Editor Parameters
    public FloatingText floatingTextPrefab;
	#endregion

	#region Constants
    protected static readonly string XML_NODE_PARAM = "param";
    protected static readonly string XML_ATTRIBUTE_NAME = "name";
    protected static readonly string XML_ATTRIBUTE_VALUE = "value";
	#endregion

	#region Properties
    public FloatingText FloatingTextPrefab {
        get {
            return floatingTextPrefab;
        }
    }

    public Queue<FloatingText> Available {
        get;
        set;
    }

    private List<FloatingText> Used {
        get;
        set;
    }
	#endregion

	#region Protected Factory Methods
    protected override void Awake() {
        base.Awake();

        AddEventListener(FloatingTextEventTypes.SPAWN, OnSpawnFloatingText);
    }
	#endregion
    
	#region Public methods
    public IEnumerator Init(int characterCount, int instanceCount) {
        Available = new Queue<FloatingText>(instanceCount);
        Used = new List<FloatingText>();

        for(int i = 0; i < instanceCount; ++i) {
            // Each clone is followed by a yield, so a pool of 10 instances takes 10 frames to
            // build.
            FloatingText clone = Instantiate(FloatingTextPrefab) as FloatingText;
            clone.name = "floatingtext."+i;
            clone.Transform.parent = Transform;
            clone.Init(this, characterCount);
            clone.Hide();
            Available.Enqueue(clone);
            yield return new WaitForEndOfFrame();
        }
    }
    
	/// <summary>
	/// Called when a FloatingText animation is complete.
	/// </summary>
	/// <param name='text'>
	/// Text.
	/// </param>
    public void OnComplete(FloatingText text) {
        // The returned text goes behind the instances already waiting, so the queue reuses the
        // least recently returned instance first.
        Available.Enqueue(text);
        Used.Remove(text);
    }

    private void OnSpawnFloatingText(TEvent e) {
        // When the pool is empty, the spawn request is dropped and the pool is not grown.
        if(Available.Count < 1) {
            return;
        }

        FloatingTextEvent floatingTextEvent = e as FloatingTextEvent;
        FloatingText t = Available.Dequeue();
        t.SetText(floatingTextEvent.Text, floatingTextEvent.Color);

        // Only x and y come from the event; local z is forced to 0 within the manager's transform.
        t.Transform.localPosition = new Vector3(floatingTextEvent.Position.x,floatingTextEvent.Position.y,0.0f);

        Hashtable args = new Hashtable();
        // Rate is a displacement per second. With Ttl 2 and Rate (0, 30, 0), the text moves by (0,
        // 60, 0) linearly over 2 seconds.
        args.Add("amount", (floatingTextEvent.Ttl * floatingTextEvent.Rate));
        args.Add("time", floatingTextEvent.Ttl);
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("oncomplete", "OnComplete");
        args.Add("oncompletetarget", t.GameObject);
        iTween.MoveBy(t.GameObject, args);
    }
	#endregion
	
	#region Public overrides
    /// <summary>
    /// Numbers the manager should configure the FloatingText parameters
    /// </summary>
    public override IEnumerator LoadConfig(XmlNode node) {
        XmlElement element = node as XmlElement;
        XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);

        // -1 marks a missing value. A param that fails to parse leaves the -1 in place, a later
        // duplicate param overwrites an earlier one, and an explicit value of -1 counts as
        // missing.
        int characterCount = -1;
        int instanceCount = -1;
        for(int i = 0; i < parameters.Count; ++i) {
            XmlElement param = parameters[i] as XmlElement;
            if (!param.HasAttribute(XML_ATTRIBUTE_NAME)) continue;
            if (!param.HasAttribute(XML_ATTRIBUTE_VALUE)) continue;
            string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);
            switch (name)
            {
            case "characters":
                int iNumCharacters;
                if (int.TryParse(value, out iNumCharacters))
                {
                    characterCount = iNumCharacters;
                }
                break;
            case "instances":
                int iInstanceCount;
                if (int.TryParse(value, out iInstanceCount))
                {
                    instanceCount = iInstanceCount;
                }
                break;
            }
        }

        if(characterCount == -1 || instanceCount == -1) {
            throw new InvalidOperationException("Unable to create floating text manager, it requries parameters for number of character and instances.");
        }

        // The pool is built before the base configuration is loaded.
        yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(Init(characterCount, instanceCount));

        yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(base.LoadConfig(node));
    }

	/// <summary>
	/// Used to ensure we added items to the managers we have.
	/// </summary>
    public override IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
        // Only instances currently in Available are handed the managers, so this is meant to run
        // before any text is spawned.
        foreach(FloatingText ft in Available) {
            yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(ft.SetSpriteManager(managers));
        }
        
        yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(base.SetSpriteManager(managers));
    }
	#endregion
}
