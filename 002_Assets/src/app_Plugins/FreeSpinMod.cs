using UnityEngine;

/**
 * A DeafaultSpin that causes a free spin to occur.
 */
public class FreeSpinMod : DefaultSpin
{
    /** INTERNALS */
    private FreeSpin mPlug;
    private FreeSpin Plug
    {
        get { return mPlug; }
        set { mPlug = value; }
    }

    /** constructor taking the owning plugin */
    public FreeSpinMod(FreeSpin plug)
    {
        Plug = plug;
    }

    /**
     * Indicates if a free spin is accepted.
     * @param {int} the index to check
     * @return {boolean} true if the plugin is ready
     */
    public override bool Ready(int idx, IElreviaGameCore game)
    {
        // The limits live on the plugin so the button logic and this mod share them.
        return Plug.Ready(game);
    }

    /**
     * Empties the reel and sets its state to free spin
     * @param {int} the index to spin
     */
    public override void Spin(int idx, IElreviaGameCore game)
    {
        // Checks Ready again, so a spin past the limits leaves the reel untouched and the counters
        // unchanged.
        if (Ready(idx, game))
        {
            game.Reels.SetValue(idx, GameMatrix.EMPTY_VALUE);
            game.Reels.SetState(idx, "FREE_SPIN");

            // Both rise together. CUR_FREE caps landings per game, while AVAILABLE_FREE falls as
            // stored spins are used.
            FreeSpin.CUR_FREE++;
            FreeSpin.AVAILABLE_FREE++;
        }
    }

    /**
     * Resets the cur free spin. 
     * @param {ElreviaCore} the active game
     */
    public override void Reset(IElreviaGameCore game)
    {
        // Resets the shared counters through the plugin so the displays are updated too.
        Plug.ResetFreeSpins();
    }
}
