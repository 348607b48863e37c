/*
 * Moves the player horizontally by touch dragging, fires the gun and plays its Spine animation
 * while a finger is down, and reacts to coins and items touching it. Update handles touch begin
 * and release, while FixedUpdate applies drag movement whenever isMouse is set. The finger's
 * offset from the player is kept so the player does not jump to the touch point.
 */
using UnityEngine;
using EventFramework;
using UnityEngine.UI;
using Spine.Unity;
public class PlayerController : Singleton<PlayerController>
{
    [SerializeField]
    private float speed;

    private float offsetX;
    private bool isMouse;

    [SerializeField]
    private GameObject wheel1;
    [SerializeField]
    private GameObject wheel2;


    [SerializeField]
    private Gun Gun;
    private SkeletonAnimation skeAnim;
    public Sprite spriteBullet;
    public float coinBuy;
    public float coinInApp;
    /// <summary>
    /// Half the background width, the movement limit on each side.
    /// </summary>
    private float sizeXBg;

    private Vector3 positionDefault;

    [SerializeField]
    private AudioSource audioSource;


    void Awake()
    {
        positionDefault = transform.position;
        skeAnim = this.GetComponent<SkeletonAnimation>();
        // Requires the BackGround singleton and its SpriteRenderer to exist by the time this Awake
        // runs.
        sizeXBg = Singleton<BackGround>.Instance.GetComponent<SpriteRenderer>().bounds.size.x / 2f;
        this.RegisterListener(EventID.OnSoundBreak, (param) => OnSoundBrak());
    }

    void FixedUpdate()
    {
        if (Singleton<GameManager>.Instance.gameState != GameState.Play)
        {
            return;
        }
        if (isMouse)
        {
            if (Input.touchCount > 0)
            {
                // Re-reading the offset while the finger rests keeps the next move relative to the
                // current position.
                if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                {
                    offsetX = transform.position.x - Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position).x;
                }
            }

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    float moveX = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position).x;

                    // Clamped 0.3 inside each background edge.
                    float nextPosX = Mathf.Clamp(moveX + offsetX, -sizeXBg + 0.3f, sizeXBg - 0.3f);

                    // The two factors of fixedDeltaTime cancel, so each wheel turns 250 degrees
                    // per unit moved; moving right by 0.1 gives -25 degrees.
                    float rotateZ = ((transform.position.x - nextPosX) * 50) / Time.fixedDeltaTime;
                    transform.position = new Vector3(nextPosX, transform.position.y, transform.position.z);

                    wheel1.transform.Rotate(new Vector3(0, 0, Time.fixedDeltaTime * rotateZ * 5));
                    wheel2.transform.Rotate(new Vector3(0, 0, Time.fixedDeltaTime * rotateZ * 5));


                }
            }

        }


    }

    void Update()
    {

        if (Singleton<GameManager>.Instance.gameState != GameState.Play)
        {
            return;
        }
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                offsetX = transform.position.x - Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position).x;
                this.Gun.isFiring = true;
                isMouse = true;
                skeAnim.AnimationState.SetAnimation(0, "animation", true);

            }
        }

        // With no touches, firing stops and the animation track is cleared.
        if (Input.touchCount <= 0)
        {
            this.Gun.isFiring = false;
            isMouse = false;
            skeAnim.AnimationState.ClearTrack(0);

        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (Singleton<GameManager>.Instance.gameState != GameState.Play)
        {
            return;
        }
        if (other.tag == "Coin")
        {
            Singleton<AudioManager>.Instance.Play(audioSource,AudioID.Coin.ToString());

            Coin coin = other.GetComponent<Coin>();
            coin.timeDeactivate = 0;
            GameObject textCoin = Singleton<ObjectPools>.Instance.GetPooledObject((int)ObjectPoolID.TextCoin, transform.position + new Vector3(0, 1, 0), Quaternion.identity);

            textCoin.GetComponentInChildren<Text>().text = "+" + coin.numberCoin.ToString();
            // The coin's value is shown as floating text and added through GameManager.
            Singleton<GameManager>.Instance.OnCoin(coin.numberCoin);
            Singleton<ObjectPools>.Instance.Deactivate(other.gameObject);

        }

        // Any item reaching the player ends the game at once, stopping input and fire.
        if (other.tag == "Item")
        {
            Singleton<AudioManager>.Instance.Play(AudioID.GameOver.ToString());
            Singleton<GameManager>.Instance.GameOver();
            Singleton<GameManager>.Instance.gameState = GameState.GameOver;
            isMouse = false;
            skeAnim.AnimationState.ClearTrack(0);
            this.Gun.isFiring = false;

        }
    }

    /// <summary>
    /// Called by LevelController on completion; restores the starting position and stops firing.
    /// </summary>
    public void ResetParam()
    {
        isMouse = false;
        skeAnim.AnimationState.ClearTrack(0);
        this.Gun.isFiring = false;
        transform.position = positionDefault;
    }

    void OnSoundBrak()
    {
        Singleton<AudioManager>.Instance.Play(audioSource, AudioID.ItemNo.ToString());
    }
}
