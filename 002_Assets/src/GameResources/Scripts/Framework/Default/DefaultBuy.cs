using UnityEngine;
using System.Xml;

// The spin-buy rule of <buyspin spins="N" price="P">: the last N spins of the game are bought for P points, and only
// while the score pays for them.
public class DefaultBuy : IBuyModule
{
	private static readonly string XML_ATTRIBUTE_SPINS = "spins";
	private static readonly string XML_ATTRIBUTE_PRICE = "price";

	private int mBuySpins;
	private int mPrice;

	private int BuySpins
	{
		get { return mBuySpins; }
		set { mBuySpins = value; }
	}

	private int Price
	{
		get { return mPrice; }
		set { mPrice = value; }
	}

	public void Load(XmlNode node)
	{
		XmlElement element = node as XmlElement;
		int value;
		if (int.TryParse(element.GetAttribute(XML_ATTRIBUTE_SPINS), out value))
		{
			BuySpins = value;
		}
		if (int.TryParse(element.GetAttribute(XML_ATTRIBUTE_PRICE), out value))
		{
			Price = value;
		}
	}

	public bool IsBuySpin(IElreviaGameCore game)
	{
		return game.CurrentTurn < game.MaxTurn && game.MaxTurn - BuySpins <= game.CurrentTurn;
	}

	public bool CanBuySpin(IElreviaGameCore game)
	{
		return game.CurrentScore >= GetBuyPrice(game);
	}

	public int GetBuyPrice(IElreviaGameCore game)
	{
		return Price;
	}

	public int SetBuyPrice(IElreviaGameCore game, int price)
	{
		Price = price;
		return Price;
	}
}
