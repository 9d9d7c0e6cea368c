/*
 * Wraps a callback as a one-shot action element for a display element's SHOW action. Attach stores
 * the element. Invoke, with or without arguments, removes this listener from that element's SHOW
 * actions and then dispatches a FunctionCallbackEvent carrying the constructor's callback. Attach
 * must run before Invoke, because Invoke dereferences the stored target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReelShowListener : EventDispatcher, IActionElement, ISpriteManaged {
    private FunctionCallbackEventCallback mCallback;
    private IDisplayElement mTarget;

    private FunctionCallbackEventCallback Callback {
        get { return mCallback; }
        set { mCallback = value; }
    }

    private IDisplayElement Target {
        get { return mTarget; }
        set { mTarget = value; }
    }

    public GameObject OwningGameObject {
        get { return null; }
    }

    public ReelShowListener(FunctionCallbackEventCallback callback) {
        Callback = callback;
        Target = null;
    }

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
        yield return new WaitForEndOfFrame();
    }

    public void Attach(IDisplayElement ide) {
        Target = ide;
    }

    public void Invoke() {
        Invoke(null);
    }

    public void Invoke(object args) {
        Target.RemoveAction(DisplayActionTypes.SHOW, this);
        // The arguments are ignored, and the event carries only the stored callback.
        DispatchEvent(new FunctionCallbackEvent(Callback));
    }

    public void Remove(IDisplayElement ide) {

    }
}
