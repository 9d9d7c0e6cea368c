/*
 * Plugin lifecycle event names READY, LOADED and LOAD_COMPLETE, each tied to a string name and the
 * PluginEvent type.
 */
using UnityEngine;

public enum PluginEventTypes {
	[TEvent("PluginEvent.READY", typeof(PluginEvent), PluginEventTypes.READY)]READY,
	[TEvent("PluginEvent.LOADED", typeof(PluginEvent), PluginEventTypes.LOADED)]LOADED,
	[TEvent("PluginEvent.LOAD_COMPLETE", typeof(PluginEvent), PluginEventTypes.LOAD_COMPLETE)]LOAD_COMPLETE
};
