/*
 * Holds a date-time read from the server's "date" string, along with its time zone name and type.
 * Init converts it to device local time using an hour offset the server supplies.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public class ServerDateTime : ICloneable
{
    private DateTime mTime;
    private string mTimezone;
    private int mTimezoneType;

    public ServerDateTime()
    {
        // Holds the device's current time until a date is parsed.
        this.Time = DateTime.Now;
        this.Timezone = null;
    }

    protected ServerDateTime(DateTime time, string timeZone)
    {
        this.Time = time;
        this.Timezone = timeZone;
    }

    public DateTime Time
    {
        get { return mTime; }
        set { mTime = value; }
    }

    [CustomJsonDeserialize("date")]
    public string DateString
    {
        // DateTime.Parse uses the current culture and throws on text it cannot read.
        set { this.Time = DateTime.Parse(value); }
    }

    [CustomJsonDeserialize("timezone")]
    public string Timezone
    {
        get { return mTimezone; }
        private set { mTimezone = value; }
    }

    [CustomJsonDeserialize("timezone_type")]
    public int TimezoneType
    {
        get { return mTimezoneType; }
        private set { mTimezoneType = value; }
    }

    /**********************************************************************
                Public Methods
    **********************************************************************/
    public void Init(int offset)
    {
        // Removes the server offset, then adds the device's UTC offset as of now, not as of Time.
        // With offset 2 on a UTC+1 device, 12:00 becomes 10:00 and then 11:00.
        Time = Time.AddHours(-offset);
        TimeSpan timeZone = System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
        Time = Time.Add(timeZone);
    }

    /**********************************************************************
                Inherited Methods
    **********************************************************************/
    public System.Object Clone()
    {
        // Only Time and Timezone carry over; the clone's TimezoneType stays 0.
        return new ServerDateTime(Time, Timezone);
    }
}
