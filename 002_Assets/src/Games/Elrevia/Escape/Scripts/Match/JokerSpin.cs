/*
 * After the base plugin setup, installs this plugin's joker spin and match modules.
 */
using UnityEngine;


public class JokerSpin : JokerPluginBase
{
    public JokerSpin()
        : base()
    {
    }
    protected override void Awake()
    {
        base.Awake();
        SpinMod = new JokerSpinMod(this);
        MatchMod = new JokerMatchMod(this);
    }
}
