/*
 * Maps enum values to a name and an event type declared by attributes on enum members. The static
 * constructor, which runs once on first use of the class, scans the exported enums of every
 * assembly loaded at that moment and fills a table keyed by each attribute's enum value. The three
 * Get methods read that table and return null for an unregistered value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;


public class TEventAttribute : Attribute
{
	public TEventAttribute(string name, Type type, object e)
	{
		Name = name;
		EventType = type;
		// Becomes null when the argument is not an enum value.
		Enum = e as Enum;
	}
	//
	// Properties
	//
	public string Name
	{
		get { return mName; }
		private set { mName = value; }
	}

	public Enum Enum
	{
		get { return mEnum; }
		private set { mEnum = value; }
	}

	public Type EventType
	{
		get { return mEventType; }
		private set { mEventType = value; }
	}

	//
	// Methods
	//
	public static TEventAttribute GetInstance(Enum e)
	{
		TEventAttribute instance = null;
		if (REVERSE_LOOKUP_TABLE.ContainsKey(e) == true)
		{
			instance = REVERSE_LOOKUP_TABLE[e];
		}
		return instance;
	}

	public static string GetName(Enum e)
	{
		string name = null;
		if (REVERSE_LOOKUP_TABLE.ContainsKey(e) == true)
		{
			name = REVERSE_LOOKUP_TABLE[e].Name;
		}
		return name;
	}

	public static Type GetEventType(Enum e)
	{
		Type t = null;
		if (REVERSE_LOOKUP_TABLE.ContainsKey(e) == true)
		{
			t = REVERSE_LOOKUP_TABLE[e].EventType;
		}
		return t;
	}

	static TEventAttribute()
	{
		REVERSE_LOOKUP_TABLE = new Dictionary<Enum, TEventAttribute>();
		CacheEventTypes();
	}

	static private void CacheEventTypes()
	{
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			// An exception anywhere in one assembly's scan abandons the rest of that assembly and
			// moves on to the next.
			try
			{
				foreach (Type t in assembly.GetExportedTypes())
				{
					if (t.IsEnum == true)
					{
						FieldInfo[] fieldInfoArr = t.GetFields();
						foreach (FieldInfo fieldInfo in fieldInfoArr)
						{
							// value__ is the instance field that holds an enum's underlying value
							// rather than a declared member, so it is skipped.
							if (fieldInfo.Name != "value__")
							{
								TEventAttribute[] list = fieldInfo.GetCustomAttributes(typeof(TEventAttribute), false) as TEventAttribute[];
								if (list != null && list.Length > 0)
								{
									// Only the first attribute on a member is used, and the key is
									// the Enum value passed to that attribute, not the field it
									// decorates.
									REVERSE_LOOKUP_TABLE.Add(list[0].Enum, list[0]);
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}

	static private Dictionary<Enum, TEventAttribute> REVERSE_LOOKUP_TABLE;

	private Enum mEnum;
	private string mName;
	private Type mEventType;
}
