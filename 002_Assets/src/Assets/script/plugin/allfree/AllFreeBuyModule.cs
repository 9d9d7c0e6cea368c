/*
 * Buy module that marks the last few turns of a game as buy spins while never allowing a paid
 * purchase. CanBuySpin is always false, and both price methods return 0.
 */
using System.Xml;

public class AllFreeBuyModule : IBuyModule {
    private static readonly string XML_ATTRIBUTE_MAX = "max";

    private int mBuySpins;

    private int BuySpins {
        get { return mBuySpins; }
        set { mBuySpins = value; }
    }

    public AllFreeBuyModule() {
        BuySpins = 0;
    }

    /// <summary>
    /// A missing or non-integer max attribute keeps the current count, which is 0 from the
    /// constructor.
    /// </summary>
    public void Load(XmlNode node) {
        XmlElement element = node as XmlElement;

        int max;
        if (element.HasAttribute(XML_ATTRIBUTE_MAX) &&
            int.TryParse(element.GetAttribute(XML_ATTRIBUTE_MAX), out max)) {
            BuySpins = max;
        }
    }

    public bool IsBuySpin(IElreviaGameCore game) {
        if (game.CurrentTurn >= game.MaxTurn) {
            return false;
        }

        // With MaxTurn 10 and max 2, the test is 7 < CurrentTurn, so turns 8 and 9 qualify and
        // turn 10 is stopped above. With max 0 no integer turn qualifies.
        return game.MaxTurn - (BuySpins + 1) < game.CurrentTurn;
    }

    public bool CanBuySpin(IElreviaGameCore game) {
        return false;
    }

    public int GetBuyPrice(IElreviaGameCore game) {
        return 0;
    }

    public int SetBuyPrice(IElreviaGameCore game, int price) {
        return 0;
    }
}
