// A turn of the game, as ElreviaTurnEvent carries it.
public class ElreviaTurn
{
}
