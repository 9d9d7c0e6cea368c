using UnityEngine;

/**
 * A DeafaultSpin that causes an extra spin to occur.
 */
public class ExtraSpinMod : DefaultSpin
{
    /** empty constructor */
    public ExtraSpinMod()
    {
    }

    /**
     * Indicates if an extra spin is accepted.
     * @param {int} the index to check
     * @return {boolean} true while below the maximum extra spins
     */
    public override bool Ready(int idx, IElreviaGameCore game)
    {
        // idx and game are ignored. With MAX_EXTRA 2, two extra spins are accepted until Reset;
        // with MAX_EXTRA at 0, none are.
        return ExtraSpin.CUR_EXTRA < ExtraSpin.MAX_EXTRA;
    }

    /**
     * Empties the reel and sets its state to extra spin
     * @param {int} the index to spin
     */
    public override void Spin(int idx, IElreviaGameCore game)
    {
        game.Reels.SetValue(idx, GameMatrix.EMPTY_VALUE);
        game.Reels.SetState(idx, "EXTRA_SPIN");

        // This counts toward MAX_EXTRA. MaxTurn itself is raised by ExtraSpin.AddExtraSpin, not
        // here.
        ExtraSpin.CUR_EXTRA++;
        DispatchEvent(new TurnEvent(TurnEventTypes.SET_MAX, game.MaxTurn));
    }

    /**
     * Resets the cur extra spin. 
     * @param {ElreviaCore} the active game
     */
    public override void Reset(IElreviaGameCore game)
    {
        // Clears the shared count, so the next game can earn up to MAX_EXTRA again.
        ExtraSpin.CUR_EXTRA = 0;
    }
}
