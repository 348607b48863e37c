/*
 * Drives two startup dialogs from one server reply: an update prompt with text and a link, and a
 * promotional image dialog. Half a second after Start, it sends the request and also reads an
 * image already cached on disk. ReadImage runs while the request is still waiting, so it shows the
 * image whose name an earlier reply stored. A new reply only downloads and caches its image and
 * stores the name and link in PlayerPrefs for the next launch. Showing the image dialog hides the
 * ad banner, and closing it shows the banner again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using SimpleJSON;
using System.IO;
using System.Text;

public class DialogManager : Singleton<DialogManager> {
    /// <summary>
    /// Canvas width in canvas units; ReadImage uses it to fit the image to the screen.
    /// </summary>
    [SerializeField]
    private float widthCanvas;
    public GameObject dialogAds;
    public GameObject dialogPBM;
    [SerializeField]
    private Text textDialogPBM;
    [SerializeField]
    private Image imageDialogAds;

    /// <summary>
    /// Set only when a reply carries both a link and text.
    /// </summary>
    private string linkUpgradePBM = string.Empty;

    /// <summary>
    /// Subfolder of persistentDataPath where promotional images are cached.
    /// </summary>
    private string folder = "/Images";
    private string FILENAME_IMG_ADS = "FILENAME_IMG_ADS_101";
    private string LINK_ADS = "LINK_ADS_101";

    private void Start() {
        Invoke("CallAfterSecond", 0.5f);
    }

    private void CallAfterSecond() {
        StartCoroutine(requestCheckShow());
        ReadImage();
    }

    IEnumerator requestCheckShow() {
        string url = string.Format("http://gameservice.example:7982/paymentgame/naptien/getverupdate?platform={0}&lang={1}&gameid={2}&version={3}",
                                   Config.PLATFORM, GameHelper.GetLanguage(), Config.GAMEID, Config.VERSION);
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        // On failure, PlayerPrefs stay as they were, so the cached image still shows on the next
        // launch.
        if (www.isNetworkError || www.isHttpError) {
            www.Dispose();
        }
        else {
            byte[] bytes = www.downloadHandler.data;
            www.Dispose();
            string chuoiJSON = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            JSONNode uresult = JSON.Parse(chuoiJSON);
            string link = uresult["link"];
            string text = uresult["text"];

            string linkads = uresult["linkpr"];
            string imageads = uresult["imgpr"];

            if (link.Length > 0 && text.Length > 0) {
                dialogPBM.SetActive(true);
                textDialogPBM.text = text;
                linkUpgradePBM = link;
            }

            // Clears the stored name first, so a reply without an image removes the dialog on the
            // next launch. The cached file stays on disk.
            PlayerPrefs.SetString(FILENAME_IMG_ADS, string.Empty);

            if (linkads.Length > 0 && imageads.Length > 0) {
                byte[] dataPath = Encoding.UTF8.GetBytes(imageads);
                // The file name is the Base64 of the URL's UTF-8 bytes, with '/' turned into '_'
                // so it cannot act as a path separator. For example, "ab?" encodes to "YWI/" and
                // becomes "YWI_".
                string base64ImageName = Convert.ToBase64String(dataPath).Replace('/', '_');
                string filenameAds = Application.persistentDataPath + folder + "/" + base64ImageName;

                PlayerPrefs.SetString(LINK_ADS, linkads);
                PlayerPrefs.SetString(FILENAME_IMG_ADS, base64ImageName);

                // Name and link are stored before the download finishes. If the download fails,
                // ReadImage later finds no file and shows nothing.
                if (!File.Exists(filenameAds)) {
                    StartCoroutine(LoadImage(imageads, linkads));
                }
            }
        }
    }

    IEnumerator LoadImage(String image, string linkUrl) {
        UnityWebRequest www = UnityWebRequest.Get(image);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError) {
            www.Dispose();
            yield break;
        }

        byte[] dataPath = Encoding.UTF8.GetBytes(image);
        // Must build the same name as requestCheckShow, or ReadImage will not find the file.
        string base64ImageName = Convert.ToBase64String(dataPath).Replace('/', '_');
        string filenameAds = Application.persistentDataPath + folder + "/" + base64ImageName;
        if (!Directory.Exists(Application.persistentDataPath + folder)) {
            Directory.CreateDirectory(Application.persistentDataPath + folder);
        }

        byte[] fileData = www.downloadHandler.data;
        www.Dispose();
		File.WriteAllBytes(filenameAds, fileData);
    }

    private void ReadImage() {
        if (!Directory.Exists(Application.persistentDataPath + folder)) {
            return;
        }

        if (PlayerPrefs.HasKey(FILENAME_IMG_ADS)) {
            string filename = PlayerPrefs.GetString(FILENAME_IMG_ADS);
            string filenameAds = Application.persistentDataPath + folder + "/" + filename;

            Debug.Log("===" + filenameAds);
            if (filename.Length == 0 || !File.Exists(filenameAds)) {
                return;
            }

            byte[] fileData = File.ReadAllBytes(filenameAds);
            Texture2D texture2D = new Texture2D(1, 1);
            texture2D.LoadImage(fileData);
            if (texture2D.width <= 0 || texture2D.height <= 0) {
                return;
            }
            // The image goes on this object's first grandchild (child 0 of child 0).
            Image imageAds = transform.GetChild(0).GetChild(0).GetComponent<Image>();
            imageAds.sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0f, 0f), 100f);

            float screen_width = Screen.width;
            float screen_height = Screen.height;

            // The visible canvas height is widthCanvas * screenH / screenW. With widthCanvas 720
            // on a 1080x1920 screen, that is 1280. A 600x400 image scaled to full width is 480
            // high, which fits, so it becomes 720x480. A 300x900 image would be 2160 high, so it
            // is fitted to height instead: the factor is 1.422, giving 426.7x1280.
            float factor_1 = widthCanvas / texture2D.width;
            float factor_2 = widthCanvas * screen_height / (screen_width * texture2D.height);

            if (factor_1 * texture2D.height <= widthCanvas * screen_height / screen_width) {
                imageAds.GetComponent<RectTransform>().sizeDelta = new Vector2(widthCanvas, texture2D.height * factor_1);
            } else {
                imageAds.GetComponent<RectTransform>().sizeDelta = new Vector2(factor_2 * texture2D.width, widthCanvas * screen_height / screen_width);
            }
            dialogAds.SetActive(true);
            Singleton<AdsManager>.Instance.HideBanner();
        }
    }

    public void UpdatePBM() {
        GameHelper.OpenUrl(linkUpgradePBM);
        dialogPBM.SetActive(false);
    }

    public void CancelPBM() {
        if (dialogPBM.activeInHierarchy) { 
            dialogPBM.SetActive(false);
        }
    }

    /// <summary>
    /// The banner is restored only if the dialog was open, so repeated calls do not show it again.
    /// </summary>
    public void CancelAds() {
        if (dialogAds.activeInHierarchy) { 
            dialogAds.SetActive(false);
            Singleton<AdsManager>.Instance.ShowBanner();
        }
    }

    /// <summary>
    /// Uses the link stored by a reply, which may be from an earlier launch.
    /// </summary>
    public void OpenUrlAds() {
        if (PlayerPrefs.HasKey(LINK_ADS)) {
            GameHelper.OpenUrl(PlayerPrefs.GetString(LINK_ADS));
            dialogAds.SetActive(false);
            Singleton<AdsManager>.Instance.ShowBanner();
        }
    }
}
