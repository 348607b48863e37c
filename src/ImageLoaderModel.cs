/*
 * Pairs an image name with a callback and a target object; CallCallback passes a file string to
 * the callback only while that object exists in a valid scene and the callback is set.
 */
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;
public class ImageLoaderModel {
	public string image;
	private LoadImageSucces callback;
	private GameObject gObject;
	public ImageLoaderModel(string img, LoadImageSucces cb, GameObject gobj){
		this.image = img;
		this.callback = cb;
		this.gObject = gobj;
	}
	public void CallCallback(string file){
		if (gObject == null) {
			return;
		}
		if (!gObject.scene.IsValid()) {
			return;
		}
		if (callback == null) {
			return;
		}
		callback(file);
	}
}
