/*
 * Fetches a list of other apps (name, download link, picture link) into listApp. A PlayerPrefs
 * flag and a day-of-year window decide whether a permission endpoint is asked first.
 * ProcessOtherApp runs from Start, and isProcessing keeps a second fetch from starting until the
 * coroutines clear it when a reply arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.Networking;

/// <summary>
/// One app entry; every field starts as an empty string.
/// </summary>
public class ModelApp {
    public string link;
    public string img;
    public string name;

    public ModelApp() {
        link = string.Empty;
        img = string.Empty;
        name = string.Empty;
    }
}

public class OtherApp : Singleton<OtherApp> {
    /// <summary>
    /// Set to 1 once a list request has started; after that, the permission check is skipped.
    /// </summary>
    private static string KEYSHOWAPP = "_key_show_app";

    [HideInInspector]
    public List<ModelApp> listApp;
    private bool isProcessing;

    /// <summary>
    /// True while fewer than 7 days have passed since Config.DAY_RW_END, and on any earlier day.
    /// With DAY_RW_END 100, day 106 gives 6 (true), day 107 gives 7 (false), and day 50 gives -50
    /// (true).
    /// </summary>
    private bool checkInWeek() {
        int DAY_END = DateTime.Now.DayOfYear;
        if ((DAY_END - Config.DAY_RW_END) >= 7) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only when the flag is not 1 and today is inside the window.
    /// </summary>
    private bool checkRequestShow() {
        int isSHowApp = 0;
        if (PlayerPrefs.HasKey(KEYSHOWAPP)) {
            isSHowApp = PlayerPrefs.GetInt(KEYSHOWAPP);
        }
        if (isSHowApp == 1) {
            return false;
        }
        bool isInWeek = checkInWeek();
        if (!isInWeek) {
            return false;
        }
        return true;
    }

    IEnumerator requestCheckShow() {
        string url = string.Format("http://gameservice.example:7982/paymentgame/naptien/checkenablepayment?platform={0}&lang={1}&gameid={2}&version={3}",
                                   Config.PLATFORM, GameHelper.GetLanguage(), Config.GAMEID, Config.VERSION);

        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError) {
            isProcessing = false;
            www.Dispose();
        } else {
            byte[] bytes = www.downloadHandler.data;
            www.Dispose();
            string chuoiJSON = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            JSONNode uresult = JSON.Parse(chuoiJSON);

            // Only status 1 goes on to the list request.
            int status = uresult["status"].AsInt;
            if (status == 1) {
                StartCoroutine(requestListApp());
            } else {
                isProcessing = false;
            }
        }
    }

    IEnumerator requestListApp() {
        // Set before sending, so even a failed list request marks the flag.
        PlayerPrefs.SetInt(KEYSHOWAPP, 1);

        string url = string.Format("http://appservice.example:7982/MiniGame/service/getfreecoin?platform={0}&gameId={1}&lang={2}", Config.PLATFORM, Config.GAMEID, GameHelper.GetLanguage());
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        // Cleared as soon as the reply arrives, before parsing.
        isProcessing = false;
        if (www.isNetworkError || www.isHttpError)
        {
            www.Dispose();
            yield break;
        }
        else {
            byte[] bytes = www.downloadHandler.data;
            www.Dispose();
            string chuoiJSON = System.Text.Encoding.UTF8.GetString (bytes, 0, bytes.Length);
            JSONNode uresult = JSON.Parse(chuoiJSON);

            JSONArray listData = (JSONArray)uresult["list"];
            int countData = listData.Count;
            for (int i = 0; i < countData; i++) {
                ModelApp modelApp = new ModelApp();
                modelApp.name = listData[i]["name"];
                modelApp.link = listData[i]["linkdown"];
                modelApp.img = listData[i]["linkpic"];

                // Entries are appended; listApp is not cleared here, so another successful fetch
                // adds the list again.
                listApp.Add(modelApp);
            }

            yield break;
        }
    }

    public void ProcessOtherApp() {
        if (isProcessing) {
            return;
        }
        isProcessing = true;
        // When no check is needed, the list is fetched directly.
        bool isReqiestShow = checkRequestShow();
        if (!isReqiestShow) {
            StartCoroutine(requestListApp());
            return;
        }
        StartCoroutine(requestCheckShow());
    }

    void Start () {
        // Created before the fetch starts, so requestListApp can add to it.
        listApp = new List<ModelApp>();
        CallAfterSecond();
    }

    private void CallAfterSecond() {
        ProcessOtherApp();
    }

    private string getLanguage() {
        // "VI" for a Vietnamese system language, otherwise "EN".
        if (Application.systemLanguage == SystemLanguage.Vietnamese) {
            return "VI";
        }
        return "EN";
    }

}
