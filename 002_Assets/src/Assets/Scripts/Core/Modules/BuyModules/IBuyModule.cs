/*
 * Spin-purchase rules loaded from XML: whether a spin is a buy spin, whether it can be bought, and
 * a getter and an int-returning setter for its price.
 */
using UnityEngine;
using System.Xml;

public interface IBuyModule {
	void Load(XmlNode node);
	bool IsBuySpin(IElreviaGameCore game);
	bool CanBuySpin(IElreviaGameCore game);
	int GetBuyPrice(IElreviaGameCore game);
	int SetBuyPrice(IElreviaGameCore game, int price);
};
