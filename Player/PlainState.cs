// A plain state: an empty screen. A developer scene whose component reads the state machine (Player/NAME.xml) has the
// machine start it as its first state, so that the machine has a current state as in the game.
public class PlainState : GameState
{
}
