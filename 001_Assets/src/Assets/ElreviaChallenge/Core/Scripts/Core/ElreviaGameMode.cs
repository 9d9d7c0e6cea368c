// GUEST: not signed in, nothing is submitted. ONLINE: signed in with a network, scores are submitted.
// OfflineMode: signed in without a network, scores are cached.
public enum ElreviaGameMode
{
	/// <summary>
	/// ONLINE is the first member, so it is the default value of a field of this type.
	/// </summary>
	ONLINE,
	GUEST,
	OfflineMode,
};
