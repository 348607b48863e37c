/*
 * Drives one pooled physics item. It slides in from a screen edge, bounces off background and quad
 * colliders, and loses hit points to bullets. At zero it splits into two smaller items, or at the
 * smallest size it may drop a coin and advance the level slider. Items are taken from ObjectPools
 * and tracked in ObjectGenerator.listItemDisPlay, and the size step indexScale (0 to 3) selects
 * the scale and bounce factor from scaleItem. Update records the velocity every Play frame so the
 * collision handlers can reflect the pre-impact velocity, and the sprite and number shown follow
 * the remaining hit count in index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EventFramework;
/// <summary>
/// Per-size settings looked up by indexScale: the uniform scale, and the factor applied to
/// collision normals before reflecting.
/// </summary>
[System.Serializable]
public class ScaleItem
{
    public float scale;
    public float mag;
}

public class ItemController : MonoBehaviour
{
    /// <summary>
    /// Remaining hit count; bullets subtract their damage, and the item breaks when this reaches
    /// zero or below.
    /// </summary>
    public int index;
    /// <summary>
    /// Hit count the item starts with; GetIndexItem sets both this and index, and split children
    /// receive half of it.
    /// </summary>
    public int indexDefault;
    /// <summary>
    /// Size step from 0 (largest) to 3 (smallest); GetNumberScale turns it into the number of
    /// smallest items it eventually yields.
    /// </summary>
    [SerializeField]
    public int indexScale;
    [SerializeField]
    private float gravityScaleDefault;

    [SerializeField]
    private ScaleItem[] scaleItem;
    [SerializeField]
    private Sprite[] spriteItem;

    [SerializeField]
    private Text textIndex;

    [HideInInspector]
    public Rigidbody2D theRigidbody2D;
    [HideInInspector]
    public SpriteRenderer theSpriteRenderer;
    [SerializeField]
    private float speedBound;

    [HideInInspector]
    public ItemState itemState;
    [HideInInspector]
    public CircleCollider2D theCircleCollider2D;

    [SerializeField]
    private float mag;

    /// <summary>
    /// Velocity from the last Update in Play state; the collision callbacks read this because the
    /// body's velocity may already have been changed by the impact.
    /// </summary>
    private Vector3 lastFrameVelocity;

    /// <summary>
    /// Spawn-group id shared by an item and every piece split from it, so ObjectGenerator can count
    /// distinct groups.
    /// </summary>
    [HideInInspector]
    public int indexItemLevel;
    /// <summary>
    /// Set on the first lethal bullet so that further bullets hitting in the same step cannot break
    /// or split the item again; cleared when the item is handed out anew.
    /// </summary>
    [HideInInspector]
    public bool isCollisionBullet_WhenDeactivate;

    /// <summary>
    /// Time spent touching the background since the last bounce, and the velocity to reflect while
    /// that contact persists.
    /// </summary>
    private float timeStayBackGround;
    private Vector3 vtStayBackGround;

    [SerializeField]
    private AudioSource audioSource;
    void Awake()
    {
        itemState = ItemState.Play;
        index = indexDefault;
        theRigidbody2D = GetComponent<Rigidbody2D>();
        theCircleCollider2D = GetComponent<CircleCollider2D>();
        theSpriteRenderer = GetComponent<SpriteRenderer>();
        // Captured once so that states which switch gravity off, such as the spawn slide-in, can
        // restore it.
        gravityScaleDefault = theRigidbody2D.gravityScale;
    }
    void Update()
    {
        if (Singleton<GameManager>.Instance.gameState != GameState.Play)
        {
            return;
        }
        switch (itemState)
        {
            // Spawn phase: gravity is off and the collider is a trigger, so the item moves
            // horizontally at 2 units per second toward the centre until it is within 1.8 of it;
            // for example, an item spawned at x = -5 drifts right and turns solid at x = -1.8.
            case ItemState.Start:
                if (transform.position.x < 0)
                {
                    theRigidbody2D.velocity = new Vector2(2, theRigidbody2D.velocity.y);
                    if (transform.position.x >= -1.8f)
                    {
                        theRigidbody2D.gravityScale = gravityScaleDefault;
                        theCircleCollider2D.isTrigger = false;
                        itemState = ItemState.Play;
                    }
                }
                else
                {
                    theRigidbody2D.velocity = new Vector2(-2, theRigidbody2D.velocity.y);
                    if (transform.position.x <= 1.8f)
                    {
                        theRigidbody2D.gravityScale = gravityScaleDefault;
                        theCircleCollider2D.isTrigger = false;
                        itemState = ItemState.Play;
                    }
                }
                break;

            case ItemState.Play:
                // Recorded every frame for use by the collision bounce.
                lastFrameVelocity = theRigidbody2D.velocity;
                break;


        }
    }

    ContactPoint2D cp = new ContactPoint2D();
    void OnCollisionEnter2D(Collision2D other)
    {
        if (Singleton<GameManager>.Instance.gameState != GameState.Play)
        {
            return;
        }
        // The outgoing speed is fixed to speedBound regardless of the incoming speed, and the
        // normal is scaled by mag before Vector3.Reflect, which adds -2·dot(n,v)·n; with
        // speedBound 5, incoming (0,-3), normal (0,1) and mag 1.1 the result is (0,7.1) rather
        // than (0,5).
        if (other.gameObject.tag == "BackGround")
        {
            // Restarts the stay timer so OnCollisionStay2D only bounces again after contact lasts
            // longer than a frame.
            timeStayBackGround = 0;
            vtStayBackGround = speedBound * lastFrameVelocity.normalized;
            cp = other.contacts[0];
            theRigidbody2D.velocity = Vector3.Reflect(speedBound * lastFrameVelocity.normalized, cp.normal * mag);

            Singleton<CameraController>.Instance.timeDeShake = 0.1f;
            Singleton<ObjectPools>.Instance.GetPooledObject((int)ObjectPoolID.Effect, cp.point, Quaternion.identity);

        }
        if (other.gameObject.tag == "Quad")
        {
            // Keeps the previous contact point and normal when the collision reports no contacts.
            if (other.contacts.Length > 0)
            {
                cp = other.contacts[0];
            }

            // Unlike the background bounce, this keeps the incoming speed and only scales the
            // normal by mag.
            theRigidbody2D.velocity = Vector3.Reflect(lastFrameVelocity, cp.normal * mag);
            Singleton<ObjectPools>.Instance.GetPooledObject((int)ObjectPoolID.Effect, cp.point, Quaternion.identity);
        }
    }

    /// <summary>
    /// Handles an item that stays pressed against the background. Once contact has lasted longer
    /// than the current frame's deltaTime, the stored velocity is reflected about straight up or
    /// down, chosen by the sign of the background's x (up when x is zero or positive), and the
    /// timer restarts.
    /// </summary>
    void OnCollisionStay2D(Collision2D other)
    {
        if (other.gameObject.tag == "BackGround")
        {
            timeStayBackGround += Time.deltaTime;
            if (timeStayBackGround > Time.deltaTime)
            {
                theRigidbody2D.velocity = Vector3.Reflect(vtStayBackGround, Mathf.Sign(other.transform.position.x) * Vector3.up * mag);

                Singleton<CameraController>.Instance.timeDeShake = 0.1f;
                // The effect is placed at the contact point stored by the last collision enter.
                Singleton<ObjectPools>.Instance.GetPooledObject((int)ObjectPoolID.Effect, cp.point, Quaternion.identity);
                timeStayBackGround = 0;
            }
        }
    }

    /// <summary>
    /// Each bullet is returned to the pool on contact and lowers index by its damage; the sprite is
    /// refreshed before the break check, so it also updates on the lethal hit.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (Singleton<GameManager>.Instance.gameState != GameState.Play)
        {
            return;
        }
        if (other.gameObject.tag == "Bullet")
        {
            Singleton<AudioManager>.Instance.Play(audioSource, AudioID.HitItem.ToString());

            this.PostEvent(EventID.OnSetScore);
            Singleton<ObjectPools>.Instance.Deactivate(other.gameObject);
            index = index - other.GetComponent<Bullet>().damage;
            theSpriteRenderer.sprite = GetSpriteItem(this);
            if (index <= 0 && !isCollisionBullet_WhenDeactivate)
            {

                isCollisionBullet_WhenDeactivate = true;
                // Sizes 0 to 2 split; size 3 is the last step and counts toward level progress
                // instead.
                if (indexScale <= 2)
                {

                    GeneratorTwoItem();
                }

                if (indexScale == 3)
                {
                    // The int overload of Random.Range excludes its upper bound, so values run
                    // from 1 to 99, and 59 of them exceed 40.
                    int rdNumCoin = Random.Range(1, 100);
                    if (rdNumCoin > 40)
                    {
                        Coin coin = Singleton<ObjectPools>.Instance.GetPooledObject((int)ObjectPoolID.Coin, this.transform.position, Quaternion.identity).GetComponent<Coin>();
                        coin.GetParam();
                        coin.theRigibody2D.velocity = new Vector2(theRigidbody2D.velocity.x, theRigidbody2D.velocity.y);
                    }

                    // Only breaks at the smallest size advance the slider, so one size-0 item
                    // contributes 8 events in total, matching GetNumberScale.
                    this.PostEvent(EventID.OnSliderLevel);
                }
                this.PostEvent(EventID.OnSoundBreak);
                // The item is deactivated and removed from the display list before ResetParam
                // returns it to Start state for its next use from the pool; the break effect then
                // uses the unchanged x and y.
                Singleton<ObjectPools>.Instance.Deactivate(this.gameObject);
                Singleton<ObjectGenerator>.Instance.listItemDisPlay.Remove(this);
                ResetParam();

                Singleton<ObjectPools>.Instance.GetPooledObject((int)ObjectPoolID.Effect_1, this.transform.position, Quaternion.identity);
                // Returning here skips the text refresh for an item that has just been removed.
                return;
            }
            else
            {
                Singleton<ObjectPools>.Instance.GetPooledObject((int)ObjectPoolID.EffectHit, other.transform.position, Quaternion.identity);
            }

            GetTextIndex();
        }
    }

    /// <summary>
    /// Spawns two children from the item pool at this position, already in Play with gravity and a
    /// solid collider so they skip the slide-in. Each takes half the starting hit count rounded up
    /// (indexDefault 5 gives 3, 1 gives 1), the next size step capped at 3, and the parent's group
    /// id. One child is pushed up-left and the other up-right with force 200, and their z is nudged
    /// 0.001 to either side of the parent's.
    /// </summary>
    void GeneratorTwoItem()
    {
        for (int i = 0; i < 2; i++)
        {
            ItemController item = Singleton<ObjectPools>.Instance.GetPooledObject(Singleton<ObjectGenerator>.Instance.indexItemPool, this.transform.position, Quaternion.identity).GetComponent<ItemController>();
            item.itemState = ItemState.Play;
            item.theRigidbody2D.gravityScale = item.gravityScaleDefault;
            item.theCircleCollider2D.isTrigger = false;
            item.indexItemLevel = indexItemLevel;
            Singleton<ObjectGenerator>.Instance.listItemDisPlay.Add(item);
            if (indexDefault == 1)
            {
                item.GetIndexItem(1);
            }
            else
            {
                item.GetIndexItem(Mathf.CeilToInt(indexDefault / 2f));
            }

            item.indexScale = this.indexScale + 1;
            item.isCollisionBullet_WhenDeactivate = false;
            if (item.indexScale > 3)
            {
                item.indexScale = 3;
            }

            item.GetTextIndex();
            // This also sets mag for the child's new size.
            item.getScaleItem(item.indexScale);



            if (i == 0)
            {
                item.theRigidbody2D.AddForce(200 * new Vector2(-1, 2).normalized);
                item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, this.transform.position.z - 0.001f);

            }
            else
            {
                item.theRigidbody2D.AddForce(200 * new Vector2(1, 2).normalized);
                item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, this.transform.position.z + 0.001f);

            }
            // Computed after GetIndexItem so the sprite reflects the child's fresh hit count.
            item.theSpriteRenderer.sprite = GetSpriteItem(item);

        }
    }


    /// <summary>
    /// Expects scaleItem to hold an entry for every size passed in (callers use 0 to 3); the z
    /// scale is set to 0.
    /// </summary>
    public void getScaleItem(int IndexScale)
    {
        indexScale = IndexScale;
        mag = scaleItem[indexScale].mag;
        float scaleValue = scaleItem[indexScale].scale;
        transform.localScale = new Vector3(scaleValue, scaleValue, 0);
    }

    public void GetTextIndex()
    {
        textIndex.text = index.ToString();
    }

    public void GetIndexItem(int Index)
    {
        indexDefault = Index;
        index = indexDefault;
    }

    public void ResetParam()
    {
        itemState = ItemState.Start;
        theRigidbody2D.gravityScale = gravityScaleDefault;
        theCircleCollider2D.isTrigger = false;
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }

    /// <summary>
    /// Number of smallest items this size yields when fully broken; each split doubles the count,
    /// so 0 gives 8, 1 gives 4, 2 gives 2 and 3 gives 1. LevelController sums these values to
    /// forecast progress.
    /// </summary>
    public int GetNumberScale()
    {
        switch (indexScale)
        {
            case 0:
                return 8;

            case 1:
                return 4;

            case 2:
                return 2;

            case 3:
                return 1;

            default:
                return 1;



        }
    }

    /// <summary>
    /// Inverse of GetNumberScale; unknown counts map to the smallest size.
    /// </summary>
    public int GetIndexScale(int numberScale)
    {
        switch (numberScale)
        {
            case 8:
                return 0;

            case 4:
                return 1;

            case 2:
                return 2;

            case 1:
                return 3;

            default:
                return 3;

        }
    }

    /// <summary>
    /// Chooses one of six sprites, from 5 for the highest band down to 0, by the item's remaining
    /// hit count. Below 21 starting hits the bands are fixed: above 15, 11–15, 7–10, 4–6, 2–3, then
    /// 1 or less, so index 12 picks sprite 4. From 21 upward the cut points scale with indexStart
    /// using integer division.
    /// </summary>
    public Sprite GetSpriteItem(ItemController item)
    {
        int indexStart = item.indexDefault;

        if (indexStart < 21)
        {
            if (item.index <= indexStart && item.index > 15)
            {
                return spriteItem[5];
            }

            else if (item.index <= 15 && item.index > 10)
            {
                return spriteItem[4];
            }

            else if (item.index <= 10 && item.index > 6)
            {

                return spriteItem[3];
            }

            else if (item.index <= 6 && item.index > 3)
            {
                return spriteItem[2];
            }

            else if (item.index <= 3 && item.index > 1)
            {
                return spriteItem[1];
            }
            else
            {
                return spriteItem[0];
            }
        }
        else
        {
            // For indexStart 42 the cuts are 30, 20, 12, 6 and 2, so index 25 lies between 30 and
            // 20 and picks sprite 4, and anything at 2 or below gets sprite 0.
            if (item.index <= indexStart && item.index > indexStart - ((6 * indexStart) / 21))
            {
                return spriteItem[5];
            }

            else if (item.index <= indexStart - ((6 * indexStart) / 21) && item.index > indexStart - ((11 * indexStart) / 21))
            {
                return spriteItem[4];
            }

            else if (item.index <= indexStart - ((11 * indexStart) / 21) && item.index > indexStart - ((15 * indexStart) / 21))
            {

                return spriteItem[3];
            }

            else if (item.index <= indexStart - ((15 * indexStart) / 21) && item.index > indexStart - ((18 * indexStart) / 21))
            {
                return spriteItem[2];
            }

            else if (item.index <= indexStart - ((18 * indexStart) / 21) && item.index > indexStart - ((20 * indexStart) / 21))
            {
                return spriteItem[1];
            }
            return spriteItem[0];
        }
    }
}
