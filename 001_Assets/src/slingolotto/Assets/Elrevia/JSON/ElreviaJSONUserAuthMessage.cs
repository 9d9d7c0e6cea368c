/*
 * Builds the USER_AUTH message, which sends device_id and fingerprint along with msg_type. The
 * reply carries a success flag as a string. Success itself is not serialized, and only
 * SuccessString is read from the reply.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[JsonObject(MemberSerialization = MemberSerialization.OptIn, Id = "USER_AUTH")]
public class ElreviaJSONUserAuthMessage : ElreviaJSONBaseMessage
{
	private string mDeviceID;
	private string mFingerprint;
	private bool mSuccess;

	public ElreviaJSONUserAuthMessage() : base(ElreviaJSONMessageTypes.USER_AUTH)
	{
		this.DeviceID = null;
		this.Fingerprint = null;
		this.Success = false;
	}

    /// <summary>
    /// Success starts false and is set only by a reply.
    /// </summary>
    public ElreviaJSONUserAuthMessage(string deviceID, string fingerprint) : base(ElreviaJSONMessageTypes.USER_AUTH)
	{
		this.DeviceID = deviceID;
		this.Fingerprint = fingerprint;
		this.Success = false;
	}

	private ElreviaJSONUserAuthMessage(string deviceID, string fingerprint, bool success) : base(ElreviaJSONMessageTypes.USER_AUTH)
	{
		this.DeviceID = deviceID;
		this.Fingerprint = fingerprint;
		this.Success = success;
	}

	/**********************************************************************
				Public Members
	**********************************************************************/
	[JsonProperty("device_id")]
	public string DeviceID
	{
		get { return mDeviceID; }
		set { mDeviceID = value; }
	}

	[JsonProperty("fingerprint")]
	public string Fingerprint
	{
		get { return mFingerprint; }
		set { mFingerprint = value; }
	}

	public bool Success 
	{
		get { return mSuccess; }
		set { mSuccess = value; }
	}

	/// <summary>
	/// It has a getter but no JsonProperty, so it is never written out; on input bool.Parse takes
	/// "true" or "false" in any case and throws otherwise.
	/// </summary>
	[CustomJsonDeserialize("success")]
	public string SuccessString
	{
		get { return (Success) ? "true" : "false"; }
		set { Success = bool.Parse(value); }
	}

	/**********************************************************************
				Inherited Methods
	**********************************************************************/
	public override System.Object Clone()
	{
		// The clone copies all three values, Success included.
		return new ElreviaJSONUserAuthMessage(this.DeviceID, this.Fingerprint, this.Success);
	}

	public override string ToString()
	{
		string returnStr = base.ToString();
		return returnStr += "\ndeviceID: " + DeviceID + 
			"\nfingerprint: " + Fingerprint + 
			"\nsuccess: " + Success;
	}
}
