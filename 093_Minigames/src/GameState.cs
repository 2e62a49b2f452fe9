/*
 * Minigame lifecycle states set through MinigameEvents; each carries an explicit number.
 */
namespace Minigames
{
    public enum GameState
    {
        GameOver = 3,
        Paused = 1,
        Started = 2,
        NotStarted = 0,
        Init = 4,
        Leaving = 5
    }
}
