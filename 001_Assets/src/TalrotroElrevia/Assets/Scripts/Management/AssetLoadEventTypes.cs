public enum AssetLoadEventTypes
{
	[TEvent("AssetLoadEvent.LOAD", typeof(AssetLoadEvent), AssetLoadEventTypes.LOAD)]LOAD,
	[TEvent("AssetLoadEvent.LOADED", typeof(AssetLoadEvent), AssetLoadEventTypes.LOADED)]LOADED,
	[TEvent("AssetLoadEvent.FAILED", typeof(AssetLoadEvent), AssetLoadEventTypes.FAILED)]FAILED,
	// other spellings of the load request
	[TEvent("AssetLoadEvent.LOAD", typeof(AssetLoadEvent), AssetLoadEventTypes.Load)]Load,
	[TEvent("AssetLoadEvent.LOAD", typeof(AssetLoadEvent), AssetLoadEventTypes.REQUEST)]REQUEST,
	[TEvent("AssetLoadEvent.LOAD", typeof(AssetLoadEvent), AssetLoadEventTypes.BUNDLE)]BUNDLE,
	[TEvent("AssetLoadEvent.LOAD", typeof(AssetLoadEvent), AssetLoadEventTypes.LOAD_ASSET)]LOAD_ASSET,
	[TEvent("AssetLoadEvent.LOAD", typeof(AssetLoadEvent), AssetLoadEventTypes.UNITY3D)]UNITY3D,
};
