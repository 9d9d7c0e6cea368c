/*
 * Builds the NEW_USER message, which is sent with only its msg_type. The reply fills in the
 * fingerprint, error text, and success and cancelled flags. The flags arrive as strings and are
 * turned into booleans by write-only string properties.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[JsonObject(MemberSerialization = MemberSerialization.OptIn, Id = "NEW_USER")]
public class ElreviaJSONNewUserMessage : ElreviaJSONBaseMessage
{
	private string mFingerprint;
	private string mErrorMessage;
	private bool mSuccess;
	private bool mCancelled;

	public ElreviaJSONNewUserMessage() : base(ElreviaJSONMessageTypes.NEW_USER)
	{
		this.Fingerprint = null;
		this.ErrorMessage = null;
		this.Success = false;
		this.Cancelled = false;
	}

	private ElreviaJSONNewUserMessage(string fingerprint, string error, bool success, bool cancelled) : base(ElreviaJSONMessageTypes.NEW_USER)
	{
		this.Fingerprint = fingerprint;
		this.ErrorMessage = error;
		this.Success = success;
		this.Cancelled = cancelled;
	}
	
	/**********************************************************************
				Public Members
	**********************************************************************/
	[CustomJsonDeserialize("fingerprint")]
	public string Fingerprint
	{
		get { return mFingerprint; }
		set { mFingerprint = value; }
	}

	[CustomJsonDeserialize("error")]
	public string ErrorMessage
	{
		get { return mErrorMessage; }
		set { mErrorMessage = value; }
	}

	/// <summary>
	/// Carries no JSON attribute; it is set from a reply only through SuccessString.
	/// </summary>
	public bool Success
	{
		get { return mSuccess; }
		set { mSuccess = value; }
	}

	[CustomJsonDeserialize("success")]
	public string SuccessString
	{
		// bool.Parse takes "true" or "false" in any case and throws on anything else. A JSON
		// boolean token here fails ParseProperty's type check and is only logged, so Success stays
		// false.
		set { Success = bool.Parse(value); }
	}

	public bool Cancelled
	{
		get { return mCancelled; }
		set { mCancelled = value; }
	}

	[CustomJsonDeserialize("cancelled")]
	public string CancelledString
	{
		// Follows the same string-to-bool rule as SuccessString.
		set { Cancelled = bool.Parse(value); }
	}

	/**********************************************************************
				Inherited Methods
	**********************************************************************/
	public override System.Object Clone()
	{
		return new ElreviaJSONNewUserMessage(this.Fingerprint, this.ErrorMessage, this.Success, this.Cancelled);
	}

	public override string ToString()
	{
		string returnStr = base.ToString();
		return returnStr += "\nfingerprint: " + Fingerprint +
			"\nerror: " + ErrorMessage +
			"\nsuccess: " + Success +
            "\ncancelled: " + Cancelled;
	}
}
