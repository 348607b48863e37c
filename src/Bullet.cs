/*
 * Moves a bullet upward each physics step and optionally drifts it sideways toward an offset
 * target. The offset must be set before GetPositionChange computes the X range.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    private Rigidbody2D theRigibody2D;
    [SerializeField]
    private float speed;
    [HideInInspector]
    public int damage;
    [HideInInspector]
    public Vector3 pointChangeX;//change upgrade--> default =0
    private float startX;
    private Vector3 positionChange;
    private float Xmin;
    private float Xmax;

    [HideInInspector]
    public SpriteRenderer theSpriteRenderer;

    private void Awake()
    {
        theRigibody2D = GetComponent<Rigidbody2D>();
        theSpriteRenderer = GetComponent<SpriteRenderer>();
    }
    // Use this for initialization
    void Start()
    {
        GetPositionChange();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // With no offset the bullet flies straight. Otherwise x moves by the offset's sign at 1
        // unit per second and is clamped to the range.
        if (pointChangeX.x == 0)// case nomal
        {
            theRigibody2D.MovePosition(new Vector2(theRigibody2D.position.x, theRigibody2D.position.y + speed * Time.fixedDeltaTime));
        }
        else //case Change by Player
        {
            theRigibody2D.MovePosition(new Vector2(Mathf.Clamp(theRigibody2D.position.x + Mathf.Sign(pointChangeX.x) * Time.fixedDeltaTime, Xmin, Xmax), theRigibody2D.position.y + speed * Time.fixedDeltaTime));
        }

    }

    public void GetPositionChange()
    {
        startX = transform.position.x;
        // Example: startX 1 and offset −2 give a target of −1, so the range is [−1, 1] and the
        // bullet drifts left until x reaches −1.
        positionChange = new Vector3(startX + pointChangeX.x, transform.position.y, transform.position.z);

        if (pointChangeX.x > 0)//postion Smaller than PositionTarget
        {
            Xmin = startX;
            Xmax = positionChange.x;
        }
        if (pointChangeX.x < 0)//position bigger than PositionTarget
        {
            Xmin = positionChange.x;
            Xmax = startX;
        }
        else if (pointChangeX.x == 0)
        {
            // This range is ignored by FixedUpdate, because a zero offset takes the straight
            // branch.
            Xmin = -positionChange.x;
            Xmax = positionChange.x;
        }
    }

    public void ResetParam()
    {
        // Zeroing the offset makes later steps fly straight.
        pointChangeX = new Vector3(0, 0, 0);
    }
}
