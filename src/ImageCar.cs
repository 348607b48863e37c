/*
 * Keeps one shop car's locked state from its saved PlayerPrefs flag, treats ImageCar1 as always
 * unlocked, and forwards clicks to GameManager's shop buttons.
 */
using UnityEngine;

public class ImageCar : MonoBehaviour {
    public string strImageCar;
    public PlayerController car;
    public bool isBlock = true;
    void Awake()
    {
        if (PlayerPrefs.GetInt(strImageCar, 0) == 0 && strImageCar != "ImageCar1")
        {
            isBlock = true;
        }
        else
        {
            isBlock = false;
        }
    }
    public void GetButtonPlay_Buy()
    {
        GameManager.Instance.GetButtonPlay_Buy(this);
    }
}
