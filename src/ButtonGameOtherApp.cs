/*
 * A button that promotes another app. SetParam stores its link and image. Start queues the image
 * with ImageLoader and passes ReadImage as the callback, which turns the loaded file into this
 * button's sprite. A click plays a sound and opens the link.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

public class ButtonGameOtherApp : MonoBehaviour {
    [HideInInspector]
    public string link;
    [HideInInspector]
    public string image;

    /// <summary>
    /// Must be called before Start runs, since Start reads image only once.
    /// </summary>
    public void SetParam(string link, string image) {
        this.link = link;
        this.image = image;
    }

    public void Onclick() {
        Singleton<AudioManager>.Instance.Play("ClickButton");
        GameHelper.OpenUrl(link);
    }

    void Start () {
        ImageLoaderModel imageInfo = new ImageLoaderModel(image, ReadImage, gameObject);
        Singleton<ImageLoader>.Instance.AddImage(imageInfo);
    }

    private void ReadImage(String fullName) {
        byte[] fileData = File.ReadAllBytes(fullName);
        Texture2D texture2D = new Texture2D(1, 1);
        texture2D.LoadImage(fileData);
        // Zero-sized textures are skipped, so the button keeps its current sprite.
        if (texture2D.width <= 0 || texture2D.height <= 0) {
            return;
        }
        GetComponent<Image>().sprite = Sprite.Create(texture2D, new Rect (0f, 0f, texture2D.width, texture2D.height), new Vector2(0f, 0f), 100f);
    }
}
