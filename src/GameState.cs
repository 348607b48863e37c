public enum GameState
{
    Start,
    Play,
    GameComplete,
    GameOver
}
