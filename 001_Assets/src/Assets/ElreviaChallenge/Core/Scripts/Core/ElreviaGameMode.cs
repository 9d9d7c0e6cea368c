// GUEST: not signed in, nothing is submitted. ONLINE: signed in with a network, scores are submitted
// (ReadyScore and CACHE are other spellings of it). OfflineMode: signed in without a network, scores are cached.
public enum ElreviaGameMode
{
	ONLINE,
	GUEST,
	OfflineMode,
	ReadyScore = ONLINE,
	CACHE = ONLINE,
};
