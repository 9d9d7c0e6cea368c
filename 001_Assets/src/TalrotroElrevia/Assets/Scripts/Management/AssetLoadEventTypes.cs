/// <summary>
/// The asset-load event types; each attribute pairs an "AssetLoadEvent." name with the
/// AssetLoadEvent class.
/// </summary>
public enum AssetLoadEventTypes
{
	[TEvent("AssetLoadEvent.LOAD", typeof(AssetLoadEvent), AssetLoadEventTypes.LOAD)]LOAD,
	[TEvent("AssetLoadEvent.LOADED", typeof(AssetLoadEvent), AssetLoadEventTypes.LOADED)]LOADED,
	[TEvent("AssetLoadEvent.FAILED", typeof(AssetLoadEvent), AssetLoadEventTypes.FAILED)]FAILED,
};
