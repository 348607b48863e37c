using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public delegate void LoadImageSucces(string file);

/// <summary>
/// Downloads each image URL once into persistentDataPath and hands the file to every model that
/// asked for it.
/// </summary>
public class ImageLoader : Singleton<ImageLoader>
{
    private Dictionary<string, List<ImageLoaderModel>> waiting = new Dictionary<string, List<ImageLoaderModel>>();

    public void AddImage(ImageLoaderModel model)
    {
        string file = GetFileName(model.image);
        if (File.Exists(file))
        {
            model.CallCallback(file);
            return;
        }
        if (waiting.ContainsKey(model.image))
        {
            waiting[model.image].Add(model);
            return;
        }
        waiting.Add(model.image, new List<ImageLoaderModel> { model });
        StartCoroutine(LoadImage(model.image, file));
    }

    IEnumerator LoadImage(string image, string file)
    {
        UnityWebRequest www = UnityWebRequest.Get(image);
        yield return www.SendWebRequest();
        List<ImageLoaderModel> models = waiting[image];
        waiting.Remove(image);
        if (www.isNetworkError || www.isHttpError)
        {
            www.Dispose();
            yield break;
        }
        File.WriteAllBytes(file, www.downloadHandler.data);
        www.Dispose();
        foreach (ImageLoaderModel model in models)
        {
            model.CallCallback(file);
        }
    }

    private string GetFileName(string image)
    {
        string name = Convert.ToBase64String(Encoding.UTF8.GetBytes(image)).Replace('/', '_');
        return Application.persistentDataPath + "/" + name;
    }
}
