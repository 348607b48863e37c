/*
 * Spawns items from the object pool at a random height on the left or right edge and keeps the
 * list of items on screen, which ItemController also edits when items break or split. In each Play
 * frame it spawns when the list is empty, or after delayGenerator seconds while fewer distinct
 * spawn groups are present than the level allows. LevelController sets isBlockItem and
 * isItemDisplayEnd to switch spawning to the queued end sizes or to stop it.
 */
using System.Collections.Generic;
using UnityEngine;
using EventFramework;


public class ObjectGenerator : Singleton<ObjectGenerator>
{

    [SerializeField]
    private float delayGenerator;
    /// <summary>
    /// Z of the next spawn, lowered by 0.05 after each one so that successive items get distinct
    /// depths.
    /// </summary>
    private float indexOrderItem;
    [HideInInspector]
    public List<ItemController> listItemDisPlay;
    /// <summary>
    /// Pool slot used for items.
    /// </summary>
    [HideInInspector]
    public int indexItemPool = 5;

    /// <summary>
    /// Running spawn-group counter copied into each new item.
    /// </summary>
    private int indexItemLevel;

    [HideInInspector]
    public bool isBlockItem;
    [HideInInspector]
    public bool isItemDisplayEnd;


    private float pointX1 = -5f;
    private float pointX2 = 5f;

    private float pointYmin = -0.7f;
    private float pointYmax = 5.3f;
    void Start()
    {
        listItemDisPlay = new List<ItemController>();
    }


    /// <summary>
    /// Starts far in the past so the delay check passes immediately.
    /// </summary>
    private float timeCurrent = -10;

    /// <summary>
    /// Size steps still to spawn at the end of a level, consumed from the front.
    /// </summary>
    [HideInInspector]
    public List<int> listIndexScaleItemEnd = new List<int>();

    void Update()
    {
        if (Singleton<GameManager>.Instance.gameState != GameState.Play)
        {
            return;
        }

        NumberListItemDisPlayOtherIndexItemLevel();

        if (isItemDisplayEnd)
        {
            return;
        }

        // An empty list bypasses both the delay and the group limit.
        if (listItemDisPlay.Count == 0 || (Time.timeSinceLevelLoad - timeCurrent > delayGenerator && NumberListItemDisPlayOtherIndexItemLevel() < Singleton<LevelController>.Instance.NumberItemDisplayMax))
        {
            if (!isBlockItem)
            {
                ItemController item = GeneratorItem();
                Singleton<LevelController>.Instance.GetIndexItem(item);
                Singleton<LevelController>.Instance.GetItemBlock(item);

                item.theSpriteRenderer.sprite = item.GetSpriteItem(item);
                item.GetTextIndex();
            }
            else if (isBlockItem && listIndexScaleItemEnd.Count > 0)
            {

                // Blocked mode spawns the queued size without calling GetItemBlock, so no new end
                // list is computed.
                ItemController item = GeneratorItem();
                Singleton<LevelController>.Instance.GetIndexItem(item);
                item.getScaleItem(listIndexScaleItemEnd[0]);
                listIndexScaleItemEnd.Remove(listIndexScaleItemEnd[0]);
                item.theSpriteRenderer.sprite = item.GetSpriteItem(item);
                item.GetTextIndex();

            }
            else if (listIndexScaleItemEnd.Count == 0)
            {
                // Once the queue is empty nothing spawns and the timer is not restarted.
                return;
            }
            timeCurrent = Time.timeSinceLevelLoad;
            indexOrderItem -= 0.05f;
        }

    }

    /// <summary>
    /// Counts distinct indexItemLevel values, so an item and all of its split pieces count as one
    /// group.
    /// </summary>
    private int NumberListItemDisPlayOtherIndexItemLevel()
    {
        List<int> arr = new List<int>();
        for (int i = 0; i < listItemDisPlay.Count; i++)
        {
            if (!arr.Contains(listItemDisPlay[i].indexItemLevel))
            {
                arr.Add(listItemDisPlay[i].indexItemLevel);
            }
        }

        return arr.Count;
    }

    ItemController GeneratorItem()
    {
        indexItemLevel++;
        // Ints 1 to 10; 6 to 10 spawn at x = -5, and 1 to 5 spawn at x = 5.
        float rdLeftorRight = Random.Range(1, 11);
        float pointX = 0f;
        if (rdLeftorRight > 5)
        {
            pointX = pointX1;

        }
        else
        {
            pointX = pointX2;

        }

        float yPoint = Random.Range(pointYmin, pointYmax);
        ItemController item = Singleton<ObjectPools>.Instance.GetPooledObject(indexItemPool, new Vector3(pointX, yPoint, indexOrderItem), Quaternion.identity).GetComponent<ItemController>();
        listItemDisPlay.Add(item);
        item.isCollisionBullet_WhenDeactivate = false;

        // Start state with no gravity and a trigger collider lets the item slide in past edges
        // before ItemController.Update turns it solid.
        item.itemState = ItemState.Start;
        item.theRigidbody2D.gravityScale = 0;
        item.theCircleCollider2D.isTrigger = true;
        // Random size from 0 to 3.
        int rdIndexScaleItem = Random.Range(0, 4);
        item.getScaleItem(rdIndexScaleItem);
        item.indexItemLevel = indexItemLevel;
        return item;
    }

    /// <summary>
    /// Clears the spawn state and returns every displayed item to the pool for a fresh level.
    /// </summary>
    public void ResetParam()
    {
        timeCurrent = -10;
        indexOrderItem = 0f;
        isBlockItem = false;
        isItemDisplayEnd = false;
        listIndexScaleItemEnd.Clear();
        for (int i = 0; i < listItemDisPlay.Count; i++)
        {
            Singleton<ObjectPools>.Instance.Deactivate(listItemDisPlay[i].gameObject);
        }
        listItemDisPlay.Clear();
    }

    /// <summary>
    /// Clears the screen, but first posts one OnSliderLevel for each smallest item every displayed
    /// item would have produced, so progress counts them as destroyed; the block flags are kept.
    /// </summary>
    public void ContinueGame_VideoReward()
    {
        timeCurrent = -10;
        indexOrderItem = 0f;
        for (int i = 0; i < listItemDisPlay.Count; i++)
        {
            for (int j = 0; j < listItemDisPlay[i].GetNumberScale(); j++)
            {
                this.PostEvent(EventID.OnSliderLevel);
            }
            
            Singleton<ObjectPools>.Instance.Deactivate(listItemDisPlay[i].gameObject);
        }
        listItemDisPlay.Clear();
    }
}
