/*
 * Combines buy-spin modules into one answer for whether the next spin is bought, whether buying is
 * allowed now, and what it costs. A DefaultBuy module is always first in the list. Each plugin
 * load event that carries a module named "buymod" appends that module, after loading it with the
 * same XML config when one was given.
 */
using System.Collections.Generic;
using System.Xml;

public class BuyManager : EventDispatcher
{
    private List<IBuyModule> mOpStack;
    private XmlNode mConfig;

    public BuyManager()
    {
        OpStack = new List<IBuyModule>();
        // With no config, DefaultBuy is added without calling Load.
        Config = null;

        #region Add Default Modules

        // DefaultBuy
        IBuyModule buyDefault = new DefaultBuy();
        if(Config != null)
        {
            buyDefault.Load(Config);
        }
        OpStack.Add(buyDefault);

        #endregion

        AddEventListener(PluginEventTypes.LOADED, OnPluginLoad);
    }

    public BuyManager(XmlNode node)
    {
        OpStack = new List<IBuyModule>();
        Config = node;

        #region Add Default Modules

        // DefaultBuy
        IBuyModule buyDefault = new DefaultBuy();
        if(Config != null)
        {
            buyDefault.Load(Config);
        }
        OpStack.Add(buyDefault);

        #endregion Add Default Modules

        AddEventListener(PluginEventTypes.LOADED, OnPluginLoad);
    }

    #region properties

    private List<IBuyModule> OpStack
    {
        get { return mOpStack; }
        set { mOpStack = value; }
    }

    private XmlNode Config
    {
        get { return mConfig; }
        set { mConfig = value; }
    }

    #endregion properties

    #region Public Methods

    /// <summary>
    /// 判断下局是否购买模式
    /// </summary>
    /// <param name="game">核心接口</param>
    /// <returns>真:购买模式 / 假：普通模式</returns>
    public bool IsBuySpin(IElreviaGameCore game)
    {
        // All modules must agree: one false answer makes the whole result false. With only
        // DefaultBuy present, its answer decides.
        for (int i = 0; i < OpStack.Count; ++i)
        {
            if (!OpStack[i].IsBuySpin(game))
                return false;
        }
        return true;
    }

    /// <summary>
    /// 判断当前是否能否购买
    /// </summary>
    /// <param name="game">核心接口</param>
    /// <returns>真:可购买 / 假：不可购买</returns>
    public bool CanBuySpin(IElreviaGameCore game)
    {
        // Any single module that allows buying is enough.
        for (int i = 0; i < OpStack.Count; ++i)
        {
            if (OpStack[i].CanBuySpin(game))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 计算购买价格（当前购买模式下）
    /// </summary>
    /// <param name="game">核心接口</param>
    /// <returns>价格</returns>
    public int GetBuyPrice(IElreviaGameCore game)
    {
        // -1 marks that no module has qualified yet. Only modules that are both in buy mode and
        // able to buy count, and the lowest price wins: prices 300 and 200 give 200. If none
        // qualifies, the result is 0.
        int result = -1;
        for (int i = 0; i < OpStack.Count; ++i)
        {
            if (OpStack[i].IsBuySpin(game) && OpStack[i].CanBuySpin(game))
            {
                int curr = OpStack[i].GetBuyPrice(game);
                if (result > curr || result == -1)
                {
                    result = curr;
                }
            }
        }
        return result == -1 ? 0 : result;
    }

    #endregion Public Methods

    #region Events

    private void OnPluginLoad(TEvent e)
    {
        PluginEvent evt = e as PluginEvent;
        // Events whose data has no "buymod" module, or one that is not an IBuyModule, are ignored.
        IBuyModule mod = evt.Data.GetModuleByName("buymod") as IBuyModule;
        if (mod != null)
        {
            if(Config != null)
            {
                mod.Load(Config);
            }
            OpStack.Add(mod);
        }
    }

    #endregion Events
}
