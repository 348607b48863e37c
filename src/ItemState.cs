/// <summary>
/// Start: a new ball glides in from the edge as a trigger; Play: it falls and bounces.
/// </summary>
public enum ItemState
{
    Start,
    Play
}
