/// <summary>
/// A class whose only member is an empty constructor, so creating one does nothing.
/// </summary>
public class Game
{
    public Game()
    {

    }
}
