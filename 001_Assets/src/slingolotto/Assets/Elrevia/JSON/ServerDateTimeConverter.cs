using System;
using System.Globalization;
using Newtonsoft.Json;

// Writes a date as the server reads it: an ISO string "yyyy-MM-ddTHH:mm:ss" in local time.
public class ServerDateTimeConverter : JsonConverter
{
	private const string FORMAT = "yyyy-MM-dd'T'HH:mm:ss";

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(DateTime);
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		writer.WriteValue(((DateTime)value).ToString(FORMAT, CultureInfo.InvariantCulture));
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		return DateTime.ParseExact((string)reader.Value, FORMAT, CultureInfo.InvariantCulture);
	}
}
