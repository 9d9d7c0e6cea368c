using UnityEngine;
using System.Xml;

// The normal number reel: each reel shows a number of its column's range. Plugin spin modules derive from it and
// fall back on it. A module's weight comes from the <spin name="..." weight="..."/> of the <spinconfig> named after it.
public class DefaultSpin : EventDispatcher, ISpinModule
{
	private static readonly string XML_NODE_SPIN = "spin";
	private static readonly string XML_ATTRIBUTE_NAME = "name";
	private static readonly string XML_ATTRIBUTE_WEIGHT = "weight";

	private double mWeight;

	public DefaultSpin()
	{
		// This value is kept when the config has no spin entry for this module or its weight fails
		// to parse.
		Weight = 1.0;
	}

	public virtual double Weight
	{
		get { return mWeight; }
		protected set { mWeight = value; }
	}

	public virtual string Name
	{
		// The runtime type name is used, so each derived module is matched in the config by its
		// own class name.
		get { return GetType().Name; }
	}

	public virtual void Load(XmlNode node)
	{
		XmlElement config = node as XmlElement;
		if (config == null)
		{
			return;
		}
		foreach (XmlNode child in config.GetElementsByTagName(XML_NODE_SPIN))
		{
			XmlElement spin = child as XmlElement;
			double weight;
			// Invariant culture makes "0.5" parse the same on any device locale. Every matching
			// entry is applied, so the last one wins.
			if (spin.GetAttribute(XML_ATTRIBUTE_NAME) == Name &&
				double.TryParse(spin.GetAttribute(XML_ATTRIBUTE_WEIGHT), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out weight))
			{
				Weight = weight;
			}
		}
	}

	public virtual bool Ready(int idx, IElreviaGameCore game)
	{
		return true;
	}

	public virtual void StartSpin(IElreviaGameCore game)
	{
	}

	public virtual void Spin(int idx, IElreviaGameCore game)
	{
		GameMatrix matrix = game.Matrix;
		// Picks 1 + idx × ColumnSpan + r, with r in 0..UseSpan−1, and Min covers Random.value
		// returning 1.0. With ColumnSpan 15 and UseSpan 15, reel 2 gets 31 to 45.
		int value = 1 + idx * matrix.ColumnSpan + Mathf.Min(Mathf.FloorToInt(Random.value * matrix.UseSpan), matrix.UseSpan - 1);
		game.Reels.SetValue(idx, value);
		game.Reels.SetState(idx, ReelMatrix.VALUE);
	}

	public virtual bool Resolved(IElreviaGameCore game)
	{
		return true;
	}

	public virtual void FinishSpin(IElreviaGameCore game)
	{
	}

	public virtual void Reset(IElreviaGameCore game)
	{
	}
}
