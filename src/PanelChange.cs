/*
 * A panel that stays hidden until "changePlayer" is broadcast. When shown, it takes key focus and
 * plays a sound. Its continue handler stops the sound, broadcasts "changePlayerDone" and hides the
 * panel again.
 */
using UnityEngine;

public class PanelChange : MonoBehaviour
{

	public GameObject content;

	// Use this for initialization
	void Start ()
	{
		UIAlignment();
		init();

		Messenger.AddListener("changePlayer", changePlayer);
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	private void UIAlignment(){
		if (UIadaptation.getXY().x >= UIadaptation.getXY().y){
			
			// value halves the shrink: with getOnly() at 0.8, value is 0.9. In this wide branch
			// value is used for x while y takes the full 0.8.
			float value = 1 - (1 - UIadaptation.getOnly())*0.5f;
			content.transform.localScale = new Vector3(value, UIadaptation.getOnly(),1); 
		}else{
			float value = 1 - (1 - UIadaptation.getOnly())*0.5f;
			
			content.transform.localScale = new Vector3(value, value,1); 
			
		}
	}

	private void onKeyCode(KeyCode kc){
		if (kc == KeyCode.Escape){
		}
	}

	private void setCurrentGO(){
		keyMonitor.getInstance().CurrentReceiver = this.gameObject;
	}

	private void init(){
		// Start hides the content before it subscribes, so the panel appears only when a player
		// change is broadcast.
		content.gameObject.SetActive(false);
	}

	private void changePlayer(){
		content.gameObject.SetActive(true);
		setCurrentGO();

		Act.AudioManagerScript.getInstance().playEffectCommon(7);
	}

	private void onButtonContinue(){
		Act.AudioManagerScript.getInstance().stopEffectCommon();
		Act.AudioManagerScript.getInstance().playButton();
		// MyVideo resumes recording on this broadcast, and PanelControl takes back key focus.
		Messenger.Broadcast("changePlayerDone");
		content.gameObject.SetActive(false);
	}
}
