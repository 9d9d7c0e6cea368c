/// <summary>
/// The LOADED and FAILED outcomes of an asset load, both carried by AssetsLoadEvent.
/// </summary>
public enum AssetsLoadEventTypes
{
	[TEvent("AssetsLoadEvent.LOADED", typeof(AssetsLoadEvent), AssetsLoadEventTypes.LOADED)]LOADED,
	[TEvent("AssetsLoadEvent.FAILED", typeof(AssetsLoadEvent), AssetsLoadEventTypes.FAILED)]FAILED,
};
