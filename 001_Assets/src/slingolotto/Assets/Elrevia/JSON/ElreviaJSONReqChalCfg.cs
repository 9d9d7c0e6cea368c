/*
 * Builds the REQ_CHAL_CFG request, which sends a date and the local UTC offset in hours for that
 * date. The match configuration array from the reply is read into the same object. The DateTime
 * itself is private and never serialized; Date and Tz derive the outgoing fields from it.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[JsonObject(MemberSerialization = MemberSerialization.OptIn, Id = "REQ_CHAL_CFG")]
public class ElreviaJSONReqChalCfg : ElreviaJSONBaseMessage
{
	private DateTime mDateTime;

	private ElreviaMatchConfiguration[] mConfigurations;

	public ElreviaJSONReqChalCfg() : base(ElreviaJSONMessageTypes.REQ_CHAL_CFG)
	{
		this.DateTime = DateTime.MinValue;
		this.Configurations = new ElreviaMatchConfiguration[0];
	}

	public ElreviaJSONReqChalCfg(DateTime date) : base(ElreviaJSONMessageTypes.REQ_CHAL_CFG)
	{
		this.DateTime = date;
		this.Configurations = new ElreviaMatchConfiguration[0];
	}

	private ElreviaJSONReqChalCfg(DateTime date, ElreviaMatchConfiguration[] configurations) : base(ElreviaJSONMessageTypes.REQ_CHAL_CFG)
	{
		this.DateTime = date;
		this.Configurations = configurations;
	}

	/**********************************************************************
                Public Properties
    **********************************************************************/
	private DateTime DateTime
	{
		get { return mDateTime; }
		set { mDateTime = value; }
	}

	[JsonProperty("date")]
	public string Date
	{
		get {
            var settings = new JsonSerializerSettings
            {
                Converters = new JsonConverter[] { new ServerDateTimeConverter() }
            };
            
		    string  isoDate = JsonConvert.SerializeObject(DateTime, settings);
            // Keeps the text between the opening quote and the 'T' of the converter's JSON string,
            // then swaps hyphens for slashes, so "YYYY-MM-DDThh:mm:ss" becomes YYYY/MM/DD. Without
            // a 'T', IndexOf returns -1 and Substring throws.
            isoDate = isoDate.Substring(1, isoDate.IndexOf('T') - 1);
            isoDate = isoDate.Replace("-", "/");
            return isoDate;
		}
	}

	[JsonProperty("tz")]
	public int Tz
	{
		get
		{
			// Hours drops the minutes of the offset: +5:30 gives 5 and -3:30 gives -3.
			return System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime).Hours;
		}
	}

	/// <summary>
	/// Filled by ParseArray from an array of objects; an empty array leaves the current array.
	/// </summary>
	[CustomJsonDeserialize("configurations")]
	public ElreviaMatchConfiguration[] Configurations
	{
		get { return mConfigurations; }
		set { mConfigurations = value; }
	}

	/**********************************************************************
                Inherited Methods
    **********************************************************************/
	public override System.Object Clone()
	{
		// The clone shares the Configurations array.
		return new ElreviaJSONReqChalCfg(DateTime, Configurations);
	}

	public override string ToString()
	{
		string returnStr = base.ToString();
		returnStr += "\ndate: " + Date +
			"\nPlayerEntries:\n";
		foreach (ElreviaMatchConfiguration entry in Configurations)
		{
			returnStr += entry.ToString() + "\n\n";
		}
		return returnStr;
	}
}
