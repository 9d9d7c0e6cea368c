using System;

// The JSON key that ElreviaJSONBaseMessage.DeserializeObject reads into the property.
[AttributeUsage(AttributeTargets.Property)]
public class CustomJsonDeserializeAttribute : Attribute
{
	private string mName;

	public CustomJsonDeserializeAttribute(string name)
	{
		Name = name;
	}

	public string Name
	{
		get { return mName; }
		private set { mName = value; }
	}
}
