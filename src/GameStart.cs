/*
 * Loading screen. Start sizes the main camera from BackGround, shows the loading image and loads
 * ScenePlay asynchronously, copying progress into the slider each frame until done.
 * AsynchronousLoad instead holds scene activation back until progress reaches 0.9.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameStart : Singleton<GameStart> {
    public Slider loadingBar;
    public GameObject loadingImage;
    
    private AsyncOperation async;

    public void Start() {
        Camera.main.orthographicSize = Singleton<BackGround>.Instance.getSizeCamera();

        loadingImage.SetActive(true);
        StartCoroutine(LoadLevelWithBar("ScenePlay"));
    }

    IEnumerator LoadLevelWithBar(string scene) {
        // Low priority keeps background loading from slowing frame updates.
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        async = SceneManager.LoadSceneAsync(scene);
        while (!async.isDone) {
            loadingBar.value = async.progress;
            yield return null;
        }
    }

    IEnumerator AsynchronousLoad(string scene) {
        yield return null;
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        ao.allowSceneActivation = false;

        while (!ao.isDone) {
            loadingBar.value = ao.progress;
            // While activation is held back, Unity stops progress at 0.9, so reaching it means
            // loading has finished.
            if (Mathf.Approximately(ao.progress, 0.9f)) {
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
