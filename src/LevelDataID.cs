/// <summary>
/// Column indexes of a row of Level.bytes.
/// </summary>
public enum LevelDataID
{
    MaxNumber,
    MaxItemDisplay,
    MinCoin,
    MaxCoin
}
