/// <summary>
/// Names of audio clips; AudioManager finds a clip by the name of its value.
/// </summary>
public enum AudioID
{
    HitItem,
    GameComplete,
    Coin,
    GameOver,
    ItemNo
}
