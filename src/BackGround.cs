/*
 * Keeps a persistent background sprite, stretches it along one axis to fill the screen's aspect
 * ratio, and can swap in a random sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackGround : Singleton<BackGround>
{
    [HideInInspector]
    public float sizeBgX;
    [HideInInspector]
    public float sizeBgY;
    [SerializeField]
    private Sprite[] arrSprite;

    [HideInInspector]
    public SpriteRenderer theSpriteRenderer;

    private void Awake()
    {

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }

        theSpriteRenderer = GetComponent<SpriteRenderer>();

        // Half-extents are read once in Awake from the sprite bounds at that moment.
        sizeBgX = theSpriteRenderer.bounds.size.x / 2;//Value of X size background (/2)
        sizeBgY = theSpriteRenderer.bounds.size.y / 2;//Value of Y size background (/2)
    }

    public float getSizeCamera()//Scale image to match screen aspect ratio
    {
        // If the background is relatively wider than the screen, it is stretched vertically. For
        // example, half-sizes 8×4.5 on a 1080×1920 screen give 1.78 > 0.56, so the new half-height
        // is 8×1920/1080 ≈ 14.22, the Y scale is about 3.16, and 14.22 is returned.
        if (sizeBgX / sizeBgY > (float)Screen.width / (float)Screen.height)
        {
            float newSizeBgY = sizeBgX * Screen.height / Screen.width;
            this.transform.localScale = new Vector3(1, newSizeBgY / sizeBgY, 0);
            return newSizeBgY;
        }
        else
        {
            // Otherwise the width is stretched to match the screen and the original half-height is
            // returned.
            this.transform.localScale = new Vector3(sizeBgY * Screen.width / Screen.height / sizeBgX, 1, 0);
            return sizeBgY;
        }

    }

    public void GetBackGround()
    {
        int sprite = Random.Range(0, arrSprite.Length);
        theSpriteRenderer.sprite = arrSprite[sprite];
    }

}
