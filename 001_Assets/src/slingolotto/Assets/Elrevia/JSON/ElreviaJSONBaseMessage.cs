/*
 * Shared base for Elrevia messages, with writing and reading done by different means. Outgoing
 * messages go through Newtonsoft's serializer, written under a property named after the message
 * type. Incoming JSON is read token by token and pushed into properties marked with
 * CustomJsonDeserialize. Deserialize fills the request instance itself, so the reply lands in the
 * object that was sent. DeserializeObject, ParseArray and ParseCustomObject recurse over one
 * shared JsonTextReader, and each must leave it on the closing token of what it read.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public abstract class ElreviaJSONBaseMessage : ICloneable
{
	/// <summary>
	/// Maps a JsonObject Id such as "ASSET_LIST" to its type; filled once by StaticInit when the
	/// class is first used.
	/// </summary>
	private static Dictionary<string, Type> JSON_OBJECT_TYPES;

	/// <summary>
	/// Property types that ParseCustomObject reads by hand instead of through DeserializeObject.
	/// </summary>
	private static List<Type> CUSTOM_JSON_OBJECT_TYPES;

	private ElreviaJSONMessageTypes mMessageType;

	protected ElreviaJSONBaseMessage(ElreviaJSONMessageTypes messageType)
	{
		this.MessageType = messageType;
	}

	static ElreviaJSONBaseMessage()
	{
		StaticInit();
	}

	/**********************************************************************
				Public Members
	**********************************************************************/
	[JsonProperty("msg_type")]
	[CustomJsonDeserialize("msg_type")]
	public string MessageTypeString
	{
		// Round-trips the enum by name, so "USER_AUTH" maps to ElreviaJSONMessageTypes.USER_AUTH;
		// Enum.Parse throws for a name that is not a member.
		get { return Enum.GetName(typeof(ElreviaJSONMessageTypes), MessageType); }
		set { MessageType = (ElreviaJSONMessageTypes)Enum.Parse(typeof(ElreviaJSONMessageTypes), value); }
	}

	public ElreviaJSONMessageTypes MessageType
	{
		get { return mMessageType; }
		set { mMessageType = value; }
	}

	/**********************************************************************
				Public Methods
	**********************************************************************/
	/* Serialization */
	public void Serialize(JsonWriter writer)
	{
		// Output is a property name followed by the raw object body, such as "USER_AUTH" then
		// {...}; with OptIn, only members marked JsonProperty appear in the body.
		writer.WritePropertyName(MessageTypeString);
		writer.WriteRaw(JsonConvert.SerializeObject(this, Formatting.None));
	}

	/* Deserialization */
	public static ElreviaJSONBaseMessage Deserialize(JsonTextReader reader, string json, ElreviaJSONBaseMessage requestMessage)
	{
		// The caller must have moved the reader onto the opening brace of the message body before
		// this call.
		if (reader.TokenType != JsonToken.StartObject)
		{
			throw new JsonReaderException("Reader exspected " + JsonToken.StartObject + " at [" + reader.LineNumber + ":" + reader.LinePosition + "] in message: \n\n" + json);
		}

		return DeserializeMessageData(reader, json, requestMessage);
	}

	private static ElreviaJSONBaseMessage DeserializeMessageData(JsonTextReader reader, string json, ElreviaJSONBaseMessage requestMessage)
	{
		// Passes the request's own runtime type and instance, so no new object is made and any
		// field the reply lacks keeps its request value.
		return DeserializeObject(reader, json, requestMessage.GetType(), requestMessage) as ElreviaJSONBaseMessage;
	}

	/**********************************************************************
				Inherited Methods
	**********************************************************************/
	public abstract System.Object Clone();
	public override string ToString()
	{
		return "[ " + GetType().Name + " ]\nmsg_type: " + MessageType;
	}

	/**********************************************************************
				Private Methods
	**********************************************************************/
	private static void StaticInit()
	{
		ElreviaJsonClient client = SingletonMonoBehaviour<ElreviaJsonClient>.Instance;

		/* Check all types for JSON attribute */
		JSON_OBJECT_TYPES = new Dictionary<string, Type>();
		JsonObjectAttribute[] attributes;
		AppDomain appDomain = AppDomain.CurrentDomain;
		Assembly[] assemblies = appDomain.GetAssemblies();
		foreach (Assembly assembly in assemblies)
		{
			// Only assemblies outside the global assembly cache are scanned for JsonObject types.
			if (!assembly.GlobalAssemblyCache)
			{
				Type[] allTypes = assembly.GetTypes();
				foreach (Type t in allTypes)
				{
					attributes = t.GetCustomAttributes(typeof(JsonObjectAttribute), false) as JsonObjectAttribute[];
					// Only types whose JsonObject attribute sets an Id are registered; Add throws
					// on a repeated Id, and inside the static constructor that stops the class
					// from initializing.
					if (attributes != null && attributes.Length == 1 && attributes[0].Id != null)
					{
						JSON_OBJECT_TYPES.Add(attributes[0].Id, t);
					}
				}
			}
		}

		CUSTOM_JSON_OBJECT_TYPES = new List<Type>();
		// Dictionary<string, string> is the only type registered for hand reading.
		CUSTOM_JSON_OBJECT_TYPES.Add(typeof(Dictionary<string, string>));
	}

	private static bool IsJsonObject(Type t)
	{
		return JSON_OBJECT_TYPES.ContainsValue(t);
	}

	private static Type GetJsonObjectType(string type)
	{
		// Returns null for an unknown Id; DeserializeObject turns a null type into a
		// JsonReaderException.
		if (JSON_OBJECT_TYPES.ContainsKey(type))
		{
			return JSON_OBJECT_TYPES[type];
		}
		return null;
	}

	private static bool IsCustomJsonObject(Type t)
	{
		return CUSTOM_JSON_OBJECT_TYPES.Contains(t);
	}

	public static object DeserializeObject(JsonTextReader reader, string json, Type type)
	{
		return DeserializeObject(reader, json, type, null);
	}

	public static object DeserializeObject(JsonTextReader reader, string json, Type type, object instance)
	{
		if (type == null)
		{
			throw new JsonReaderException("Unable to read object of type: " + reader.Value);
		}

		// Maps each CustomJsonDeserialize name to its public property; two properties sharing one
		// name make Add throw.
		Dictionary<string, PropertyInfo> parameterMap = new Dictionary<string, PropertyInfo>();
		PropertyInfo[] properties = type.GetProperties();
		CustomJsonDeserializeAttribute propertyAttribute;
		foreach (PropertyInfo pi in properties)
		{
			propertyAttribute = Attribute.GetCustomAttribute(pi, typeof(CustomJsonDeserializeAttribute)) as CustomJsonDeserializeAttribute;
			if (propertyAttribute != null)
			{
				parameterMap.Add(propertyAttribute.Name, pi);
			}
		}

		if (instance == null)
		{
			// Without a given instance the type needs a public parameterless constructor.
			instance = Activator.CreateInstance(type);
		}
		// Each pass expects a property name; the loop stops on the object's closing brace and
		// leaves the reader there for the caller.
		while (reader.Read() && reader.TokenType != JsonToken.EndObject)
		{
			if (reader.TokenType != JsonToken.PropertyName || reader.ValueType != typeof(string))
			{
				Debug.Log("Token: " + reader.TokenType);
				throw new JsonReaderException("Unexpected token \"" + reader.TokenType + "\" at [" + reader.LineNumber + ":" + reader.LinePosition + "] in message: \n\n" + json);
			}
			string parsedName = reader.Value as string;

			if (parameterMap.ContainsKey(parsedName))
			{
				PropertyInfo pi = parameterMap[parsedName];
				// For a known name the reader moves onto the value, and ParseProperty consumes all
				// of it, nested objects and arrays included.
				if (!reader.Read())
				{
					throw new JsonReaderException("Reading failed at [" + reader.LineNumber + ":" + reader.LinePosition + "] in message: \n\n" + json);
				}
				ParseProperty(pi, reader, instance, json);
			}
			else
			{
				// Unknown names are logged and their whole value is skipped, so extra server
				// fields do not stop parsing.
				if (!reader.Read())
				{
					throw new JsonReaderException("Reading failed at [" + reader.LineNumber + ":" + reader.LinePosition + "] in message: \n\n" + json);
				}
				Debug.Log("Object Type \"" + instance.GetType().Name + "\" property \"" + parsedName + "\" has no CustomJsonDeserializeAttribute equivalent in object of type \"" + type + "\"");
				reader.Skip();
			}
		}
		return instance;
	}

	private static void ParseProperty(PropertyInfo pi, JsonTextReader reader, object instance, string json)
	{
		object val = null;
		// Only string, boolean, integer, date, array and object tokens yield a value; floats and
		// nulls fall to default and leave the property unchanged.
		switch (reader.TokenType)
		{
			case JsonToken.String:
				val = reader.Value as string;
				break;
			case JsonToken.Boolean:
				val = (bool)reader.Value;
				break;
			case JsonToken.Integer:
				// The reader delivers integers as long, and this cast narrows them to int.
				val = (int)((long)reader.Value);
				break;
			case JsonToken.Date:
				val = Convert.ChangeType(reader.Value, reader.ValueType);
				break;
			case JsonToken.StartArray:
				val = ParseArray(reader, pi.PropertyType, json);
				break;
			case JsonToken.StartObject:
				// Objects of a registered custom type go to ParseCustomObject; any other property
				// type is built by recursing into DeserializeObject.
				if (IsCustomJsonObject(pi.PropertyType))
				{
					val = ParseCustomObject(reader, pi.PropertyType, json);
				}
				else
				{
					val = DeserializeObject(reader, json, pi.PropertyType);
				}
				break;
			default:
				break;
		}

		// A null value is never written, so a missing or unparsed field keeps its previous value.
		if (val != null && pi != null && instance != null && pi.CanWrite)
		{
			try
			{
				pi.SetValue(instance, val, null);
			}
			catch (ArgumentException)
			{
                Debug.Log("Failed to setparameter \"" + pi.Name + "\"");
			}
		}
	}


	// Used for custom deserialize property attributes
	private static object ParseArray(JsonTextReader reader, Type type, string json)
	{
		// The first element decides how the whole array is read.
		if (reader.Read())
		{
			switch (reader.TokenType)
			{
				// A string first element starts a string array filled from every element up to the
				// closing bracket: ["a","b"] gives {"a","b"}.
				case JsonToken.String:
					List<string> strings = new List<string>();
					strings.Add(reader.Value as string);
					while (reader.Read() && reader.TokenType != JsonToken.EndArray)
					{
						strings.Add(reader.Value as string);
					}
					return strings.ToArray();
				case JsonToken.StartObject:
					// For objects the element type comes from the property's array type, so
					// ElreviaMatchConfiguration[] yields ElreviaMatchConfiguration elements.
					Type t = type.GetElementType();
					IList list = CreateGeneric("System.Collections.Generic.List", t) as IList;
					while (reader.TokenType != JsonToken.EndArray)
					{
						// DeserializeObject returns on each object's closing brace, so the inner
						// loop adds one element per pass; the Read below then moves to the next
						// opening brace or to the closing bracket.
						while (reader.TokenType != JsonToken.EndObject)
						{
							list.Add(DeserializeObject(reader, json, t));
						}

						if (!reader.Read())
						{
							throw new JsonReaderException("Unexpected token at [" + reader.LineNumber + ":" + reader.LinePosition + "] in message: \n\n" + json);
						}
					}
					System.Array array = Array.CreateInstance(t, list.Count);
					list.CopyTo(array, 0);
					return array;
				default:
					break;
			}
		}
		// An empty array reads EndArray first and returns null, so the property keeps its old
		// value.
		return null;
	}

	// Custom Objects – Any other objects that requires custom deserialization is found here
	private static object ParseCustomObject(JsonTextReader reader, Type type, string json)
	{
		if (type == typeof(Dictionary<string, string>))
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			// Each entry must be a property name followed by a string value; any other token
			// throws, and a repeated key makes Add throw.
			while (reader.Read() && reader.TokenType != JsonToken.EndObject)
			{
				// Expected type: PropertyName
				if (reader.TokenType != JsonToken.PropertyName)
				{
					throw new JsonReaderException("Unexpected token at [" + reader.LineNumber + ":" + reader.LinePosition + "] in message: \n\n" + json);
				}
				string key = reader.Value as string;

				// Expected type: String
				if (!reader.Read() || reader.TokenType != JsonToken.String)
				{
					throw new JsonReaderException("Unexpected token at [" + reader.LineNumber + ":" + reader.LinePosition + "] in message: \n\n" + json);
				}
				string value = reader.Value as string;

				dict.Add(key, value);
			}
			return dict;
		}

		// Any other type is read up to the next closing brace and gives null, so its property is
		// not set.
		while (reader.Read() && reader.TokenType != JsonToken.EndObject) {}
		return null;
	}

	protected static object CreateGeneric(string name, params Type[] types)
	{
		//generate the name
		string genericName = name + '`' + types.Length;

		//create a type of the generic class
		Type genericType = Type.GetType(genericName).MakeGenericType(types);

		//create an instance of that type
		return Activator.CreateInstance(genericType);
	}
}
