/*
 * Runs the launch menu. On start it takes key input, enables the audio listener, reports LAUNCH to
 * the Android-tagged object and plays music. Its buttons open the Paper, Act or ji_mu home scene.
 */
using UnityEngine;
using Seltetra;

public class PanelStart : MonoBehaviour 
{
	void Start () {
		setCurrentGO();
		AudioManagerScript.getInstance().dispose(true);
		GameObject.FindGameObjectWithTag("Android").SendMessage("UTAshowTableScreen", TableScreenEnum.LAUNCH.ToString());
		AudioManagerScript.getInstance().setBGVolume(0.7f);
		AudioManagerScript.getInstance().playBG (true);
	}
	
	void onKeyCode(KeyCode kc)
	{
		if(kc==KeyCode.Escape)
		{
			onQuit();
		}
	}
	
	void setCurrentGO()
	{
		keyMonitor.getInstance().CurrentReceiver=this.gameObject;
	}
	
	void onButton1()
	{
		AudioManagerScript.getInstance().playButton();
		// isFirst tells the target home scene to set up its audio once.
		Paper.Exchange.isFirst = true;
		Application.LoadLevel("Paper_home");
	}
	void onButton2()
	{
		AudioManagerScript.getInstance().playButton();
		Act.Exchange.isFirst = true;
		Application.LoadLevel("Act_home");
	}

	void onButton3()
	{
		UnityControl.SendShowTableScreen(SceneNames.scene_ji_mu_home);
		// Releases key input and silences audio before leaving, which the other two buttons do not
		// do.
		keyMonitor.getInstance().CurrentReceiver=null;
		AudioManagerScript.getInstance().playButton();
		AudioManagerScript.getInstance().playBG(false);
		AudioManagerScript.getInstance().dispose(false);
		Application.LoadLevel(SceneNames.scene_ji_mu_home);
	}

	
	void onQuit()
	{
		UnityControl.SendShowExitAD();
	}
}
