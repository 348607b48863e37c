/// <summary>
/// Indexes into the prefab list of ObjectPools. Index 0 (bullets), 5 to 9 (balls) and 12 (the
/// best score effect) are used by number in the scripts.
/// </summary>
public enum ObjectPoolID
{
    Effect = 1,
    Coin = 2,
    Effect_1 = 3,
    EffectHit = 4,
    TextCoin = 10
}
