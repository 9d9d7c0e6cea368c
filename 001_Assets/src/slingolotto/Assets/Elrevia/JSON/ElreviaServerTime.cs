/*
 * Holds the server time block: a time zone number, a nested date-time object and an hour offset,
 * all read from JSON through private setters. Init passes the offset to ServerDateTime.Init to
 * shift that time to local. ElreviaJSONAssetMessage calls Init as it assigns the block.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public class ElreviaServerTime : ICloneable
{
    private int mTimeZone;
    private ServerDateTime mTime;
    private int mOffset;

    public ElreviaServerTime()
    {
        TimeZone = 0;
        Time = new ServerDateTime();
        Offset = 0;
    }

    public ElreviaServerTime(int timezone, ServerDateTime time, int offset)
    {
        this.TimeZone = timezone;
        this.Time = time;
        this.Offset = offset;
    }

    [CustomJsonDeserialize("tz")]
    public int TimeZone
    {
        get { return mTimeZone; }
        private set { mTimeZone = value; }
    }

    /// <summary>
    /// A nested JSON object, built through DeserializeObject because ServerDateTime is not a
    /// registered custom type.
    /// </summary>
    [CustomJsonDeserialize("dateTime")]
    public ServerDateTime Time
    {
        get { return mTime; }
        private set { mTime = value; }
    }

    [CustomJsonDeserialize("offset")]
    public int Offset
    {
        get { return mOffset; }
        private set { mOffset = value; }
    }

    /**********************************************************************
                Public Methods
    **********************************************************************/
    public void Init()
    {
        // Shifts Time in place, so each call moves it again; call it once per received value.
        Time.Init(Offset);
    }

    /**********************************************************************
                Inherited Methods
    **********************************************************************/
    public System.Object Clone()
    {
        // The clone shares the same ServerDateTime object, so Init on either one moves both.
        return new ElreviaServerTime(this.TimeZone, this.Time, this.Offset);
    }
}
