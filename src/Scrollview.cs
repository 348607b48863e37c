/*
 * A snapping horizontal car selector. Each frame, it scales buttons by their distance from
 * centerObject and picks the button nearest this object's x, unless GoToButton fixed the choice.
 * When not dragging, it eases the panel toward that button and makes its ImageCar and car current.
 * StartDrag and EndDrag bracket a drag. Start restores the saved index, which only
 * SetPlayerPrefsImage writes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scrollview : Singleton<Scrollview> {
    [HideInInspector]
    public PlayerController carSelecter;
    [HideInInspector]
    public ImageCar imageCar;
    private int imageIdexSelecter;

    [SerializeField]
    private RectTransform panel;
    [SerializeField]
    private GameObject[] bttn;
    [SerializeField]
    private RectTransform centerObject;

    private float[] arrDistances;
    private float lerpSpeed = 10f;

    private bool dragging;
    private bool messageShend;
    private bool targetNearestButton;

    /// <summary>
    /// Button spacing in anchored units, used for the panel target. bttnDistance1 is the same
    /// spacing in world units, used for scaling. Both assume at least two evenly spaced buttons.
    /// </summary>
    private int bttnDistance;
    private int bttnDistance1;
    [HideInInspector]
    public int minButtonNum;

    private float velocity;

    private string strImageSelecter = "ImageSelecter";

    // Use this for initialization
    void Start () {
        arrDistances = new float[bttn.Length];

        bttnDistance = (int) Mathf.Abs(bttn[1].GetComponent<RectTransform>().anchoredPosition.x - bttn[0].GetComponent<RectTransform>().anchoredPosition.x);
        bttnDistance1 = (int) Mathf.Abs(bttn[1].transform.position.x - bttn[0].transform.position.x);

        panel.anchoredPosition = centerObject.anchoredPosition;
        int indexImageSelecter = PlayerPrefs.GetInt(strImageSelecter,0);
        // Restores the last saved selection.
        GoToButton(indexImageSelecter);
    }
		
    void Update() {
        for (int i = 0; i < bttn.Length; i++) {
            // Scale is 1 at the center and falls linearly to 0.5 one spacing away. With spacing
            // 200 and offset 100, it is 1 - 100*0.5/200 = 0.75. Farther buttons keep their last
            // scale.
            if (Mathf.Abs(centerObject.transform.position.x - bttn[i].transform.position.x) <= bttnDistance1) { 
                if ((centerObject.transform.position.x - bttn[i].transform.position.x) == 0) {
                    bttn[i].transform.localScale = new Vector3(1f, 1f, bttn[i].transform.localScale.z);
                } else {
                    float scalebang = 1f - (Mathf.Abs(centerObject.transform.position.x - bttn[i].transform.position.x) * 0.5f / bttnDistance1);
                    bttn[i].transform.localScale = new Vector3(scalebang, scalebang, bttn[i].transform.localScale.z);
                }
            }
            // Distances are measured from this object, not from centerObject.
            arrDistances[i] = Mathf.Abs(transform.position.x - bttn[i].transform.position.x);
        }

        if(!targetNearestButton) { 
            float minDistance = Mathf.Min(arrDistances);

            // On a tie, the later index wins, since the loop overwrites it.
            for (int i = 0; i < bttn.Length; i++) {
                if (minDistance == arrDistances[i]) 
                    minButtonNum = i;
            }
        }

        if (!dragging) {
            // The panel target is -index * spacing; for example, index 3 with spacing 250 gives
            // -750.
            LertToBttn(minButtonNum * -bttnDistance);
            // Runs every frame while not dragging, so the selection always matches the button
            // being snapped to.
            MessageSung(minButtonNum);
        }
	}

    void LertToBttn(int position) {
        // Smooth time is deltaTime * 10. Within 10 units, the panel snaps exactly.
        float newX = Mathf.SmoothDamp(panel.anchoredPosition.x, position, ref velocity, Time.deltaTime * lerpSpeed);

        if (Mathf.Abs (newX - position) <= 10) {
            newX = position;
        }
        if(( Mathf.Abs(newX) >= Mathf.Abs(position) - 30 && Mathf.Abs(newX) <= Mathf.Abs(position) + 30) && !messageShend) {
            messageShend = true;
        }
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
        panel.anchoredPosition = newPosition;
    }

    public void StartDrag() {
        messageShend = false;
        dragging = true;
        targetNearestButton = false;
    }

    public void EndDrag() {
        dragging = false;
    }

    /// <summary>
    /// Fixes the target until StartDrag clears targetNearestButton.
    /// </summary>
    public void GoToButton(int buttonIndex) {
        targetNearestButton = true;
        minButtonNum = buttonIndex;
    }

    void MessageSung(int bttnIndex) {
        imageIdexSelecter = bttnIndex;
        // Every button must carry an ImageCar.
        imageCar = bttn[bttnIndex].GetComponent<ImageCar>();
        imageCar.GetButtonPlay_Buy();
        carSelecter = imageCar.car;
    }

    public void SetPlayerPrefsImage() {
        PlayerPrefs.SetInt(strImageSelecter, imageIdexSelecter);
    }
}
