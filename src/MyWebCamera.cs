/*
 * Asks for camera permission, then shows the first front-facing camera on this object's renderer,
 * asking for 200x200 at 12 fps. The texture is stopped and destroyed with the object.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class MyWebCamera : MonoBehaviour
{
	public string deviceName;
	private WebCamTexture tex;
	
	void Start ()
	{
		StartCoroutine(loadCamera());
	}

	private IEnumerator loadCamera(){
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
		if (Application.HasUserAuthorization(UserAuthorization.WebCam)){
			WebCamDevice[] devices = WebCamTexture.devices;
			// If no device faces the front, nothing is shown and tex stays null, so OnDestroy
			// skips the cleanup.
			for (int i = 0; i <= devices.Length - 1; i++){
				if (devices[i].isFrontFacing) {
					deviceName = devices[i].name;
					tex = new WebCamTexture(deviceName,200,200,12);
					GetComponent<Renderer>().sortingOrder = 0;
					tex.Play();
					GetComponent<Renderer>().material.mainTexture = tex;
					break;
				}
			}
		}
	}

	void OnDestroy ()
	{
		if (tex != null){
			tex.Stop();
			Destroy(tex);
		}
	}

}
