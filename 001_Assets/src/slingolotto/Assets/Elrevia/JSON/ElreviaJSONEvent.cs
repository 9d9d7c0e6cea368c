using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

// A request to the challenge server and, cloned, its reply: one message per msg_type entry.
// Args holds the message types, by which the ElreviaJsonClient routes the event to its listeners.
public class ElreviaJSONEvent : JSONEvent
{
	private List<ElreviaJSONBaseMessage> mMessages;

	public ElreviaJSONEvent(JSONEventTypes type, ElreviaJSONBaseMessage[] messages) : base(type)
	{
		Messages = new List<ElreviaJSONBaseMessage>(messages);

		List<ElreviaJSONMessageTypes> messageTypes = new List<ElreviaJSONMessageTypes>();
		foreach (ElreviaJSONBaseMessage message in Messages)
		{
			messageTypes.Add(message.MessageType);
		}
		Args = messageTypes.ToArray();
	}

	public List<ElreviaJSONBaseMessage> Messages
	{
		get { return mMessages; }
		private set { mMessages = value; }
	}

	// {"<MSG_TYPE>": {...}, ...}
	public override string Serialize()
	{
		StringBuilder sb = new StringBuilder("{");
		for (int i = 0; i < Messages.Count; i++)
		{
			if (i > 0)
			{
				sb.Append(",");
			}
			StringWriter sw = new StringWriter(sb);
			JsonTextWriter writer = new JsonTextWriter(sw);
			Messages[i].Serialize(writer);
			writer.Flush();
		}
		return sb.Append("}").ToString();
	}

	// The reply is an array with one object per request message, in request order; each fills its message.
	public override void Deserialize(string json)
	{
		JsonTextReader reader = new JsonTextReader(new StringReader(json));
		reader.DateParseHandling = DateParseHandling.None;

		int index = 0;
		while (reader.Read())
		{
			if (reader.TokenType == JsonToken.StartObject && index < Messages.Count)
			{
				ElreviaJSONBaseMessage.Deserialize(reader, json, Messages[index++]);
			}
		}

		base.Deserialize(json);
	}

	public override TEvent Clone()
	{
		List<ElreviaJSONBaseMessage> messages = new List<ElreviaJSONBaseMessage>();
		foreach (ElreviaJSONBaseMessage message in Messages)
		{
			messages.Add(message.Clone() as ElreviaJSONBaseMessage);
		}

		ElreviaJSONEvent clone = new ElreviaJSONEvent(JSONEventType, messages.ToArray());
		clone.Error = Error;
		return clone;
	}
}
