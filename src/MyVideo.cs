/*
 * Controls screen recording through the object tagged "Android", in response to Messenger events.
 * "start" begins recording a screen rectangle, "pause" and "changePlayer" pause it, "resume" and
 * "changePlayerDone" resume it, and "gameOver" stops it. isRecord follows those calls.
 */
using UnityEngine;
using System;

public class MyVideo : MonoBehaviour
{
	
	public GameObject p1;
	public GameObject p4;
	
	private bool isRecord = false;
	private bool isFlag = false;
	
	void Start ()
	{
		Messenger.AddListener("start", startVideo);
		Messenger.AddListener("pause", pauseVideo);
		Messenger.AddListener("changePlayer", pauseVideo);
		Messenger.AddListener("resume", resumeVideo);
		Messenger.AddListener("changePlayerDone", changePlayerDone);
		Messenger.AddListener("timeOut", timeOut);
		Messenger.AddListener<object[]>("gameOver", gameOver);
	}
	
	void Update ()
	{
	}

	void OnApplicationPause(bool isPause){
	}

	private void startVideo(){

		// The width is p4's screen x minus p1's, and the height is p1's screen y minus p4's. Both
		// are positive only when p1 sits above and to the left of p4 on screen.
		int w = (int)(Camera.main.WorldToScreenPoint(p4.transform.position).x - Camera.main.WorldToScreenPoint(p1.transform.position).x);
		int h = (int)(Camera.main.WorldToScreenPoint(p1.transform.position).y - Camera.main.WorldToScreenPoint(p4.transform.position).y);

		int x = (int)(Camera.main.WorldToScreenPoint(gameObject.transform.position).x);

		int y = (int)(Camera.main.WorldToScreenPoint(gameObject.transform.position).y); 

		string name = DateTime.Now.ToString("yyyyMMddhhmmss");
		// PanelDone later uses this shared name for the thumbnail, playback, deletion and the
		// saved results.
		StaticValue.videoName = name;

		// The name, position and size go to the "startVideo" message as one object array, in the
		// order name, x, y, w, h.
		object[] args = {name, x, y, w, h};
		GameObject.FindGameObjectWithTag("Android").SendMessage("startVideo", args);
		isRecord = true;

	}

	private void stopVideo(){

		isRecord = false;
		Debug.Log("stop");
		GameObject.FindGameObjectWithTag("Android").SendMessage("stopVideo");
	}

	private void pauseVideo(){
		isRecord = false;
		Debug.Log("stop");
		GameObject.FindGameObjectWithTag("Android").SendMessage("pauseVideo");
	}

	private void resumeVideo(){
		isRecord = true;
		GameObject.FindGameObjectWithTag("Android").SendMessage("resumeVideo");
	}

	public void changePlayerDone(){
		resumeVideo();
	}

	private void timeOut(){
	}

	private void gameOver(object[] args){
		stopVideo();
	}
}
