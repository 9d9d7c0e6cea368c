/*
 * Reuses the inherited joker spin, changing only the vision name set during Init.
 */
using UnityEngine;

public class ExtraSuperJokerSpin : SuperJokerSpin
{
    public ExtraSuperJokerSpin()
    {
    }

    protected override void Init()
    {
        base.Init();
        VisName = "XSUPER_JOKER_VISION";
    }
}
