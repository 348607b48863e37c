/*
 * Keeps the two ad-order arrays that AdsManager reads, each a list of network codes that starts as
 * Facebook then AdMob. On Start it checks Firebase dependencies; if they are available it reads
 * game_config/android once and subscribes to value changes. The step_show_ads and step_show_gift
 * strings are split on commas into the full and reward arrays, and a failed dependency check or
 * read resets both arrays to the default. Awake keeps a single instance across scene loads and
 * destroys later copies, and Update quits the app on the Escape key.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using MiniJSON;
using System.Collections.Generic;
using System;

public class FirebaseManager : Singleton<FirebaseManager>
{
    [HideInInspector]
    public string[] arrStringFull = new string[] { "1", "0" };
    [HideInInspector]
    public string[] arrStringReward = new string[] { "1", "0" };
    string keyConfig = "game_config";
    string keyPlatform = "android";
    string keyFull = "step_show_ads";
    string keyReward = "step_show_gift";
    /// <summary>
    /// Stays UnavailableOther until the dependency check completes.
    /// </summary>
    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {

            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != null)
        {
            Destroy(this.gameObject);
        }
    }
    void Start()
    {
        CallAfterSecond();
    }

    void CallAfterSecond()
    {
        // The arrays are assigned inside task continuations, so until these run AdsManager sees
        // the field initialisers.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
                {
                    dependencyStatus = task.Result;
                    if (dependencyStatus == DependencyStatus.Available)
                    {
                        InitializeFirebaseDatabase();
                    }
                    else
                    {
                        arrStringFull = new string[] { "1", "0" };
                        arrStringReward = new string[] { "1", "0" };
                    }
                });
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    void InitializeFirebaseDatabase()
    {
        var app = FirebaseApp.DefaultInstance;
        FirebaseEditorExtensions.SetEditorDatabaseUrl(app, Config.FIREBASE_URL);
        // The configured URL is set first, then replaced by the app options' URL when one is
        // present.
        if (app.Options.DatabaseUrl != null)
            FirebaseEditorExtensions.SetEditorDatabaseUrl(app, app.Options.DatabaseUrl);
        FirebaseDatabase.DefaultInstance
          .GetReference(keyConfig).Child(keyPlatform).GetValueAsync().ContinueWith(task => {
              if (task.IsFaulted)
              {
                  arrStringFull = new string[] { "1", "0" };
                  arrStringReward = new string[] { "1", "0" };
              }
              else if (task.IsCompleted)
              {
                  DataSnapshot snapshot = task.Result;
                  Dictionary<string, object> dictSnapshot = (Dictionary<string, object>)snapshot.Value;
                  // A value such as "1,0,2" becomes {"1","0","2"}; spaces are kept, so "1, 0"
                  // yields a " 0" entry for which the manager's switch returns false.
                  arrStringFull = dictSnapshot[keyFull].ToString().Split(',');
                  arrStringReward = dictSnapshot[keyReward].ToString().Split(',');
              }
          });
        FirebaseDatabase.DefaultInstance
          .GetReference(keyConfig).Child(keyPlatform).ValueChanged += HandleValueChanged;
    }

    /// <summary>
    /// A database error leaves the current arrays unchanged; otherwise every change is parsed the
    /// same way as the first read.
    /// </summary>
    void HandleValueChanged(object sender, ValueChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            return;
        }
        DataSnapshot snapshot = args.Snapshot;
        Dictionary<string, object> dictSnapshot = (Dictionary<string, object>)snapshot.Value;
        arrStringFull = dictSnapshot[keyFull].ToString().Split(',');
        arrStringReward = dictSnapshot[keyReward].ToString().Split(',');
    }
}
