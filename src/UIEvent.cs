/*
 * Handles the UI buttons of the block-building screen by writing into ObjManager's static state
 * and calling its methods for blocks, colors, saves and scenes. Most handlers return early while
 * ObjManager.is_entering_scene is set, and ShowScrollJiMuArea clears that flag once the block tray
 * is shown. Many handlers also set guide_step together with time_for_next, which schedules the
 * next guide step a fixed number of seconds ahead. Save browsing uses save numbers from 1 to
 * count_save_date, and SetArrowState refreshes the arrows after each load.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEvent : MonoBehaviour {
	[SerializeField] private GameObject gb_EidtorUI;
	[SerializeField] private GameObject gb_GameUI;
	[SerializeField] private GameObject gb_RightArrow;
	[SerializeField] private GameObject gb_LeftArrow;
	[SerializeField] private GameObject gb_color_out_line;
	/// <summary>
	/// Cached in Awake from gb_color_out_line; SetOutLinePos does nothing while either of them is
	/// null.
	/// </summary>
	private RectTransform rtf_out_line;
	[SerializeField] private GameObject gb_ScrollbarDragUI;
	[SerializeField] private GameObject gb_LeftScrollArrow;
	[SerializeField] private GameObject gb_RightScrollArrow;
	[SerializeField] private GameObject gb_ScrollJiMuArea;
	public GameObject gb_BtnComplete;
	public GameObject gb_BtnReset;

	/// <summary>
	/// In save-browsing mode (is_load_save_date) the screen opens straight into the editor UI with
	/// save num_load_save_date loaded; otherwise the game UI is shown.
	/// </summary>
	void Awake(){
		if(ObjManager.is_load_save_date){
			gb_EidtorUI.SetActive(true);
			gb_GameUI.SetActive(false);
			ObjManager.LoadSaveDate(ObjManager.num_load_save_date);
			SetArrowState();
		}else{
			gb_EidtorUI.SetActive(false);
			gb_GameUI.SetActive(true);
		}

		if(gb_color_out_line != null){
			rtf_out_line = gb_color_out_line.GetComponent<RectTransform>();
		}
	}

	void Start(){
		if(gb_ScrollbarDragUI != null){
			// The listener ignores its argument T and reads the scrollbar's value again, which is
			// the same number, to decide which scroll arrows show.
			gb_ScrollbarDragUI.GetComponent<Scrollbar>().onValueChanged.AddListener(delegate(float T) {
				SetLeftRightArrowVisableDel(gb_ScrollbarDragUI.GetComponent<Scrollbar>().value);
			});
			gb_LeftScrollArrow.SetActive(false);
		}
	}

	public void Complete(){
		PlayAudioForBtn();
		// The click sound plays before this guard, so it plays even when the click is then ignored
		// during scene entry.
		if(ObjManager.is_entering_scene)
			return;

		ObjManager.Complete();
		// Moves the guide to step 9, due 11 seconds from now; other handlers use the same step and
		// time pair with shorter delays.
		ObjManager.guide_step = 9;
		ObjManager.time_for_next = Time.time + 11;

		ObjManager.is_play_complete_tip = true;

		UnityControl.Statistics("finish_block", "game");
	}

	public void ResetAll(){
		// The color goes back to red before the guard, so it resets even while scene entry is
		// still running.
		ObjManager.color_ji_mu = (int)enum_color_ji_mu.red;
		// During the guide, the Guide preference is set to 0 and all guide flags are cleared
		// before the game scene reloads; the rest of this method still runs after the load call.
		if(ObjManager.is_guiding){
			PlayerPrefs.SetInt("Guide", 0);
			ObjManager.is_load_save_date = false;
			ObjManager.is_guiding = false;
			ObjManager.is_under_guide = false;
			ObjManager.is_play_let_go = true;
			UnityControl.SendShowTableScreen(SceneNames.scene_ji_mu);
			Application.LoadLevel(SceneNames.scene_ji_mu);
		}
		PlayAudioForBtn();
		if(ObjManager.is_entering_scene)
			return;
		ObjManager.ResetAllJiMu();
	}

	public void Back(){
		PlayAudioForBtn();
		if(ObjManager.is_entering_scene)
			return;
		ObjManager.Back();
	}

	/// <summary>
	/// This handler has no is_entering_scene guard, so going home works at any time.
	/// </summary>
	public void ReturnHome(){
		PlayAudioForBtn();

		// The Guide preference is written only if the guide was running, but the guide flags are
		// cleared either way.
		if(ObjManager.is_guiding)
			PlayerPrefs.SetInt("Guide", 0);
		ObjManager.is_guiding = false;
		ObjManager.guide_step = 0;
		ObjManager.is_under_guide = false;

		// The object is found by its name, so the scene object must stay named ObjManager to be
		// destroyed here.
		Destroy(GameObject.Find("ObjManager"));
		UnityControl.SendShowTableScreen(SceneNames.scene_ji_mu_home);
		Application.LoadLevel(SceneNames.scene_ji_mu_home);
	}

	public void RightArrowClick(){
		if(ObjManager.is_load_save_date){
			// Moves only while a higher save number exists. For example, with 3 saves at number 2,
			// it clears the blocks, loads save 3, and SetArrowState then hides the right arrow.
			if(ObjManager.num_load_save_date < ObjManager.count_save_date){
				PlayAudioForBtn();
				ObjManager.ResetAllJiMu();
				ObjManager.LoadSaveDate(++ObjManager.num_load_save_date);
				SetArrowState();
			}
		}
	}

	/// <summary>
	/// Mirror of RightArrowClick: it stops at save 1 and clears the current blocks before loading
	/// the previous save.
	/// </summary>
	public void LeftArrowClick(){
		if(ObjManager.is_load_save_date){
			if(ObjManager.num_load_save_date > 1){
				PlayAudioForBtn();
				ObjManager.ResetAllJiMu();
				ObjManager.LoadSaveDate(--ObjManager.num_load_save_date);
				SetArrowState();
			}
		}
	}

	private void SetArrowState(){
		// Trace with count 3: num 1 shows only the right arrow, num 2 shows both, and num 3 shows
		// only the left. A count of 0 leaves both arrows as they were.
		if(ObjManager.count_save_date > 1){
			if(ObjManager.num_load_save_date > 1 && ObjManager.num_load_save_date < ObjManager.count_save_date){
				gb_LeftArrow.SetActive(true);
				gb_RightArrow.SetActive(true);
			}else if (ObjManager.num_load_save_date == 1){
				gb_LeftArrow.SetActive(false);
				gb_RightArrow.SetActive(true);
			}else if (ObjManager.num_load_save_date == ObjManager.count_save_date){
				gb_LeftArrow.SetActive(true);
				gb_RightArrow.SetActive(false);
			}
		}else if (ObjManager.count_save_date == 1){
			gb_LeftArrow.SetActive(false);
			gb_RightArrow.SetActive(false);
		}
	}

	public void BtnEditorClick(){
		if(ObjManager.is_entering_scene)
			return;
		// vec_one_10000 marks "no stored camera", so the current view is saved only once until it
		// is cleared again below.
		if(ObjManager.vec_euler_camera_for_editor == ObjManager.vec_one_10000 && 
		   ObjManager.vec_pos_camera_for_editor == ObjManager.vec_one_10000){
			ObjManager.vec_pos_camera_for_editor = Camera.main.transform.position;
			ObjManager.vec_euler_camera_for_editor = Camera.main.transform.eulerAngles;
		}

		ObjManager.ResetAllJiMu();
		// Loads the save being shown, which Complete then overwrites in place.
		ObjManager.LoadSaveDate(ObjManager.num_load_save_date);
		// The camera returns to the view stored on the first editor entry; the marker is then put
		// back so the next entry stores a fresh view.
		Camera.main.transform.position = ObjManager.vec_pos_camera_for_editor;
		Camera.main.transform.eulerAngles = ObjManager.vec_euler_camera_for_editor;
		ObjManager.vec_euler_camera_for_editor = ObjManager.vec_one_10000;
		ObjManager.vec_pos_camera_for_editor = ObjManager.vec_one_10000;
		ObjManager.game_state = (int)enum_game_state.editor;
		PlayAudioForBtn();

		// Guide step 10 is scheduled one second after entering the editor.
		ObjManager.guide_step = 10;
		ObjManager.time_for_next = Time.time + 1F;
	}

	public void BtnDeleteClick(){
		if(ObjManager.is_entering_scene)
			return;
		PlayAudioForBtn();
		ObjManager.DeleteObj();

		// Deleting a block schedules guide step 8 after 0.7 seconds.
		ObjManager.guide_step = 8;
		ObjManager.time_for_next = Time.time + 0.7f;
	}

	/// <summary>
	/// Each color handler runs the same steps in order: guard, sound, store the color index,
	/// recolor the selected block, move the outline to the pressed button, then possibly advance
	/// the guide from step 4 to step 5.
	/// </summary>
	public void BlueClicke(Transform pos){
		if(ObjManager.is_entering_scene)
			return;
		PlayAudioForBtn();
		ObjManager.color_ji_mu = (int)enum_color_ji_mu.blue;
		ChangeMaterialColor();
		SetOutLinePos(pos);
		SetGuideStepToFive();
	}

	public void GreenClicke(Transform pos){
		if(ObjManager.is_entering_scene)
			return;
		PlayAudioForBtn();
		ObjManager.color_ji_mu = (int)enum_color_ji_mu.green;
		ChangeMaterialColor();
		SetOutLinePos(pos);
		SetGuideStepToFive();
	}

	public void PowderClicke(Transform pos){
		if(ObjManager.is_entering_scene)
			return;
		PlayAudioForBtn();
		ObjManager.color_ji_mu = (int)enum_color_ji_mu.powder;
		ChangeMaterialColor();
		SetOutLinePos(pos);
		SetGuideStepToFive();
	}

	public void OringleClicke(Transform pos){
		if(ObjManager.is_entering_scene)
			return;
		PlayAudioForBtn();
		ObjManager.color_ji_mu = (int)enum_color_ji_mu.qing;
		ChangeMaterialColor();
		SetOutLinePos(pos);
		SetGuideStepToFive();
	}

	public void RedClicke(Transform pos){
		if(ObjManager.is_entering_scene)
			return;
		PlayAudioForBtn();
		ObjManager.color_ji_mu = (int)enum_color_ji_mu.red;
		ChangeMaterialColor();
		SetOutLinePos(pos);
		SetGuideStepToFive();
	}

	public void YellowClicke(Transform pos){
		if(ObjManager.is_entering_scene)
			return;
		PlayAudioForBtn();
		ObjManager.color_ji_mu = (int)enum_color_ji_mu.yellow;
		ChangeMaterialColor();
		SetOutLinePos(pos);
		SetGuideStepToFive();
	}

	/// <summary>
	/// Recolors only the block in tf_change_color, and only if it carries a JiMuCom; with no such
	/// block, only the stored color index changes.
	/// </summary>
	private void ChangeMaterialColor(){
		if(ObjManager.tf_change_color != null && ObjManager.tf_change_color.GetComponent<JiMuCom>() != null)
			ObjManager.tf_change_color.GetComponent<JiMuCom>().ChangeMaterialColor();
	}

	public void DeleteSaveDate(){
		PlayAudioForBtn();
		ObjManager.DeleteSaveDate();
		// If the deleted save was past the first, LeftArrowClick loads number minus one; on save
		// 1, the blocks are cleared, number 1 is reloaded and the arrows are refreshed.
		if(ObjManager.num_load_save_date != 1){
			LeftArrowClick();
		}else{
			ObjManager.ResetAllJiMu();
			ObjManager.LoadSaveDate(1);
			SetArrowState();
		}
	}

	public void SetOutLinePos(Transform pos){
		if(gb_color_out_line != null && rtf_out_line != null){
			rtf_out_line.position = pos.position;
			// Parenting the outline to the button keeps it on that button when the button moves.
			gb_color_out_line.transform.SetParent(pos);
		}
	}

	private void SetLeftRightArrowVisableDel(float value){
		// A value within 0.05 of either end counts as that end. For example, 0.97 shows only the
		// left arrow and schedules guide step 2 half a second later, while 0.03 hides the left
		// arrow.
		if(value < 0.05f){
			gb_LeftScrollArrow.SetActive(false);
			if(!ObjManager.is_entering_scene){
				gb_RightScrollArrow.SetActive(true);
			}
		}else if(value > 0.95f){
			gb_LeftScrollArrow.SetActive(true);
			gb_RightScrollArrow.SetActive(false);
			ObjManager.guide_step = 2;
			ObjManager.time_for_next = Time.time + 0.5f;
		}else{
			// The left arrow is switched off and back on, so it ends visible; the right arrow is
			// shown only once scene entry has finished.
			gb_LeftScrollArrow.SetActive(false);
			gb_RightScrollArrow.SetActive(false);
			gb_LeftScrollArrow.SetActive(true);
			if(!ObjManager.is_entering_scene){
				gb_RightScrollArrow.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Ends the entry phase: clearing is_entering_scene lets the guarded handlers run, and the
	/// tray, the right scroll arrow and the Complete and Reset buttons appear.
	/// </summary>
	public void ShowScrollJiMuArea(){
		ObjManager.game_state = (int)enum_game_state.editor;
		ObjManager.is_entering_scene = false;
		gb_ScrollJiMuArea.GetComponent<Animator>().Play("ScrollJiMuAreaShow");
		gb_RightScrollArrow.SetActive(true);
		gb_RightScrollArrow.GetComponent<Animator>().Play("ShowRightArrow");
		if(gb_BtnComplete != null)
			gb_BtnComplete.SetActive(true);
		if(gb_BtnReset != null)
			gb_BtnReset.SetActive(true);

		// is_guiding is set before the click sound, so a guided session starts without the sound
		// here.
		if(ObjManager.is_under_guide)
			ObjManager.is_guiding = true;
		PlayAudioForBtn();

		UnityControl.Statistics("open_block", "game");
	}

	/// <summary>
	/// Button sounds are muted whenever the guide is running.
	/// </summary>
	private void PlayAudioForBtn(){
		if(!ObjManager.is_guiding)
			ObjManager.PlayAudio(ObjManager.clip_an_niu_s);
	}

	public void TurnJiMu(){
		if(ObjManager.tf_change_color != null && ObjManager.tf_change_color.GetComponent<JiMuCom>() != null &&
		   ObjManager.tf_change_color.GetComponent<JiMuCom>().gb_turn != null){
			// Each press turns the block's gb_turn 90 degrees about one local axis chosen by
			// index_axis: 1 means Z, 2 means X, and any other value means Y.
			if(ObjManager.tf_change_color.GetComponent<JiMuCom>().index_axis == 1){
				ObjManager.tf_change_color.GetComponent<JiMuCom>().gb_turn.transform.Rotate(Vector3.forward * 90, Space.Self);
				// For axis 1 the piece is also placed from the block's position, half a unit along
				// its new up and half a unit back along its new forward.
				ObjManager.tf_change_color.GetComponent<JiMuCom>().gb_turn.transform.position = ObjManager.tf_change_color.position + ObjManager.tf_change_color.GetComponent<JiMuCom>().gb_turn.transform.up * 0.5F - ObjManager.tf_change_color.GetComponent<JiMuCom>().gb_turn.transform.forward * 0.5F;
			}
			else if(ObjManager.tf_change_color.GetComponent<JiMuCom>().index_axis == 2)
				ObjManager.tf_change_color.GetComponent<JiMuCom>().gb_turn.transform.Rotate(Vector3.right * 90, Space.Self);
			else
				ObjManager.tf_change_color.GetComponent<JiMuCom>().gb_turn.transform.Rotate(Vector3.up * 90, Space.Self);

			// Step 7 is set only when it is not already 7, so repeated turns do not keep pushing
			// time_for_next later.
			if(ObjManager.guide_step != 7){
				ObjManager.guide_step = 7;
				ObjManager.time_for_next = Time.time + 2;
			}
		}
	}

	/// <summary>
	/// Advances only from step 4 and only while guiding, so picking a color at any other time
	/// leaves the guide unchanged.
	/// </summary>
	private void SetGuideStepToFive(){
		if(ObjManager.is_guiding && ObjManager.guide_step == 4){
			ObjManager.guide_step = 5;
			ObjManager.time_for_next = Time.time + 2;
		}
	}
}
