/*
 * Gives a coin a random denomination and sprite within the level's allowed range, and returns it
 * to the object pool after a fixed lifetime.
 */
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour
{
    [SerializeField]
    private Sprite[] spriteCoin;

    private SpriteRenderer theSpriteRenderer;
    [HideInInspector]
    public int numberCoin;
    [HideInInspector]
    public float timeDeactivate = 0;
    [SerializeField]
    private float timeDeactivateDefault;

    private List<int> listNumberCoin = new List<int>();

    [HideInInspector]
    public Rigidbody2D theRigibody2D;

    private void Awake()
    {
        theSpriteRenderer = GetComponent<SpriteRenderer>();
        theRigibody2D = GetComponent<Rigidbody2D>();
        listNumberCoin = new List<int> { 1, 2, 4, 8 };
    }
    // Update is called once per frame
    void Update()
    {
        timeDeactivate += Time.deltaTime;
        // The timer resets after deactivation so a pooled coin starts fresh when reused.
        if (timeDeactivate >= timeDeactivateDefault)
        {
            Singleton<ObjectPools>.Instance.Deactivate(this.gameObject);
            timeDeactivate = 0;
        }

    }

    public void GetParam()
    {
        int min = Singleton<LevelController>.Instance.numberMinCoin;
        int max = Singleton<LevelController>.Instance.numberMaxCoin;
        // The integer Range excludes max. For example, min 0 and max 3 give index 0–2, which means
        // value 1, 2 or 4. The index must be below 4 and below the sprite count.
        int random = UnityEngine.Random.Range(min, max);
        theSpriteRenderer.sprite = spriteCoin[random];
        numberCoin = listNumberCoin[random];
    }

}
