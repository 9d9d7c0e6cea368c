// The member names are the server's msg_type strings (Enum.GetName/Parse).
public enum ElreviaJSONMessageTypes
{
	[TEvent("ASSET_LIST", typeof(ElreviaJSONEvent), ElreviaJSONMessageTypes.ASSET_LIST)]ASSET_LIST,
	[TEvent("NEW_USER", typeof(ElreviaJSONEvent), ElreviaJSONMessageTypes.NEW_USER)]NEW_USER,
	/// <summary>
	/// ElreviaChallengeManager listens for responses carrying this type to replace its stored
	/// challenges.
	/// </summary>
	[TEvent("REQ_CHAL_CFG", typeof(ElreviaJSONEvent), ElreviaJSONMessageTypes.REQ_CHAL_CFG)]REQ_CHAL_CFG,
	/// <summary>
	/// ElreviaChallengeManager.SubmitScores sends this type in one request together with a
	/// USER_AUTH message.
	/// </summary>
	[TEvent("SCORE_SUBMIT", typeof(ElreviaJSONEvent), ElreviaJSONMessageTypes.SCORE_SUBMIT)]SCORE_SUBMIT,
	[TEvent("USER_AUTH", typeof(ElreviaJSONEvent), ElreviaJSONMessageTypes.USER_AUTH)]USER_AUTH,
	[TEvent("USER_LB", typeof(ElreviaJSONEvent), ElreviaJSONMessageTypes.USER_LB)]USER_LB,
};
