// The asset pack folders; each name is the folder under AssetBundles/ and the "skew" sent to the server.
public enum ElreviaAssetPacks
{
	[TEvent("large", null, ElreviaAssetPacks.large)]large,
	[TEvent("medium", null, ElreviaAssetPacks.medium)]medium,
	[TEvent("small", null, ElreviaAssetPacks.small)]small,
	unknown,
	BINGO,
};
