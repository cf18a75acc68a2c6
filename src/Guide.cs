/*
 * Runs a narrated, step-by-step tutorial overlay driven by the shared static
 * ObjManager.guide_step, which other code advances. Each frame, Update picks that step's branch:
 * it turns on that step's highlight mark, shows a finger pointer (an animator clip, a tween toward
 * a wheel target, or a fixed position with a click animation) and starts that step's narration
 * clip. The pointer stays hidden while the previous step's clip is still playing and until
 * Time.time reaches ObjManager.time_for_next. Awake caches components and the canvas width that
 * the pointer maths needs, and Start flags the guide as active and registers the demo objects for
 * saving.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using System;


public class Guide : MonoBehaviour {


    /// <summary>
    /// Pointer shown for the current step; its own Image is the drag hand, and its first child
    /// carries the "FingerClick" animator used on tap steps.
    /// </summary>
    public Transform tf_finger;
    Animator animator_finger;

    /// <summary>
    /// Cached into scrollbar in Awake; Awake throws if this is unassigned.
    /// </summary>
    public Transform tf_scrollbar;

    Scrollbar scrollbar;


    public GameObject DemoGB;

    /// <summary>
    /// Highlight overlays; each step deactivates the previous step's mark and activates its own, so
    /// normally one is visible at a time, with mark_all shown between steps 8 to 10.
    /// </summary>
    public GameObject mark_1;
    public GameObject mark_2;
    public GameObject mark_3;
    public GameObject mark_4;
    public GameObject mark_5;
    public GameObject mark_6;
    public GameObject mark_7;
    public GameObject mark_8;
    public GameObject mark_all;


    AudioSource audioSource;
    public AudioClip audio_clip_test;

    public GameObject gb_wheel_target_position;
    Vector3 vec_wheel_target_pos;
    /// <summary>
    /// 鼠标拖动色轮
    /// </summary>
    public GameObject gb_ui_wheel;

    /// <summary>
    /// Target local position of the pointer on the canvas, in reference-resolution units,
    /// recomputed each frame in steps 2 and 3.
    /// </summary>
    Vector3 vec_target_finger;


    /// <summary>
    /// Counts narration clips started: a step's clip is started only when this equals guide_step -
    /// 1, and it is then incremented, so the clip starts once per step and only if steps advance
    /// one at a time from 1.
    /// </summary>
    int index_audio_play;

    Touch[] myTouches;
    public CanvasScaler canvasScaler;

    /// <summary>
    /// Screen width over height, used to turn the reference height into a canvas width.
    /// </summary>
    float ratio_screen;
    /// <summary>
    /// Canvas width in reference units, derived from the reference height so it follows the real
    /// aspect ratio.
    /// </summary>
    int canvas_width;
    Vector3 vec_view_port_point;
    /// <summary>
    /// Velocity state that Vector3.SmoothDamp carries between frames; it must persist across Update
    /// calls for the step 2 motion to stay smooth.
    /// </summary>
    Vector3 vec_velocity;
    /// <summary>
    /// Ensures the pointer is snapped to the wheel only on the first active frame of step 2; later
    /// snaps happen on touch or when the tween arrives.
    /// </summary>
    bool is_set_finger_pos_for_wheel;

    /// <summary>
    /// Caches the components Update relies on and computes canvas_width; must run before any
    /// pointer positioning.
    /// </summary>
    void Awake() {
        scrollbar = tf_scrollbar.GetComponent<Scrollbar>();

        animator_finger = tf_finger.GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        // Narration plays at full volume and ignores AudioListener.volume, so global volume
        // settings do not mute the guide.
        audioSource.volume = 1;
        audioSource.ignoreListenerVolume = true;
        audioSource.Stop();


        ratio_screen = (float)Screen.width / (float)Screen.height;
        // For example a reference height of 1080 on a 1920x1080 screen gives 1080 * 1.777... =
        // 1920; Convert.ToInt16 rounds to the nearest whole number, and the result must fit in a
        // short.
        canvas_width = Convert.ToInt16(canvasScaler.referenceResolution.y * ratio_screen);
    }

    /// <summary>
    /// Marks the guide as running in ObjManager and adds every direct child of DemoGB to
    /// ObjManager.all_objs_for_save, then shows the full mask and the pointer before step 1 begins.
    /// </summary>
    void Start() {
        ObjManager.is_under_guide = true;
        for (int i = 0; i < DemoGB.transform.childCount; i++) {
            ObjManager.all_objs_for_save.Add(DemoGB.transform.GetChild(i).gameObject);
        }
       

        mark_all.SetActive(true);
        tf_finger.gameObject.SetActive(true);

    }

    /// <summary>
    /// 点击小蜘蛛圈选
    /// </summary>
    public GameObject gb_click_xie_xing;

    public ScrollRect scrollRectArea;
    public AudioClip[] audio_clips;

    public GameObject gb_color_btn;
    public GameObject gb_click_camera;
    /// <summary>
    /// Reads the current touches once per frame; a non-empty array hides the pointer in steps that
    /// react to touch, so it is only shown while the user is idle.
    /// </summary>
    void Update() {

        myTouches = Input.touches;
       
        // From step 2 onwards the scroll view is pinned to its right end and disabled again on
        // every frame, so the user cannot scroll it away during the guide.
        if (ObjManager.guide_step > 1) {
            scrollRectArea.horizontalNormalizedPosition = 1;
            scrollRectArea.enabled = false;
        }

        switch (ObjManager.guide_step) {
            // Each step first waits while the clip started by the previous step is still playing,
            // then waits for ObjManager.time_for_next; in both cases the pointer is hidden.
            case 1:

                if (audioSource.isPlaying && audioSource.clip == audio_clips[13]) {
                    tf_finger.gameObject.SetActive(false);
                } else {
                    if (Time.time < ObjManager.time_for_next) {
                        tf_finger.gameObject.SetActive(false);
                        // This break leaves the whole switch, so neither the pointer update nor
                        // the clip start runs until the wait time has passed.
                        break;
                    }

                    tf_finger.gameObject.SetActive(true);

                    mark_all.SetActive(false);
                    mark_1.SetActive(true);
                    if (myTouches.Length > 0) {
                        tf_finger.gameObject.SetActive(false);
                    } else {
                        tf_finger.gameObject.SetActive(true);
                        animator_finger.Play("ShowScrollBar");
                    }


                    // Step 1 starts clip 13 here, and step 2 then waits on that same clip before
                    // showing its pointer.
                    if (index_audio_play == ObjManager.guide_step - 1) {
                        index_audio_play++;
                        audioSource.Stop();
                        audioSource.clip = audio_clips[13];
                        audioSource.Play();
                    }
                }
                break;
            case 2:

                if (audioSource.isPlaying && audioSource.clip == audio_clips[13]) {
                    tf_finger.gameObject.SetActive(false);
                } else {
                    if (Time.time < ObjManager.time_for_next) {
                        tf_finger.gameObject.SetActive(false);
                        break;
                    }
                    tf_finger.gameObject.SetActive(true);

                    mark_1.SetActive(false);
                    mark_2.SetActive(true);

                    // On the first active frame of step 2 the pointer starts on the colour wheel,
                    // so the tween below begins from there.
                    if (!is_set_finger_pos_for_wheel) {
                        tf_finger.position = gb_ui_wheel.transform.position;
                        is_set_finger_pos_for_wheel = true;
                    }

                    if (myTouches.Length > 0) {
                        tf_finger.gameObject.SetActive(false);
                        // While touched, the pointer is reset to the wheel so the demonstration
                        // restarts from the wheel once the user lets go.
                        tf_finger.position = gb_ui_wheel.transform.position;
                    } else {
                        tf_finger.gameObject.SetActive(true);
                        // The animator is turned off because it would otherwise overwrite the
                        // position set by the tween each frame.
                        animator_finger.enabled = false;

                        vec_view_port_point = Camera.main.WorldToViewportPoint(gb_wheel_target_position.transform.position);
                        // The anchorMin terms cancel, leaving ((vx - 0.5) * canvas_width + 50, (vy
                        // - 0.5) * reference height - 100), an offset from the canvas centre; with
                        // viewport (0.75, 0.5), width 1920 and height 1080 this gives (530, -100).
                        vec_target_finger = new Vector3((vec_view_port_point.x - tf_finger.GetComponent<RectTransform>().anchorMin.x) * canvas_width + 50, (vec_view_port_point.y - tf_finger.GetComponent<RectTransform>().anchorMin.y) * canvasScaler.referenceResolution.y - 100, 0) + new Vector3((tf_finger.GetComponent<RectTransform>().anchorMin.x - 0.5f) * canvas_width, (tf_finger.GetComponent<RectTransform>().anchorMin.y - 0.5f) * canvasScaler.referenceResolution.y, 0);

                        // Eases the pointer toward the wheel target with a 0.5 second smooth time.
                        tf_finger.GetComponent<RectTransform>().localPosition = Vector3.SmoothDamp(tf_finger.GetComponent<RectTransform>().localPosition, vec_target_finger, ref vec_velocity, 0.5f);
                        // Once within one unit (squared distance below 1) the pointer jumps back
                        // to the wheel, so the drag motion repeats in a loop.
                        if ((tf_finger.GetComponent<RectTransform>().localPosition - vec_target_finger).sqrMagnitude < 1) {
                            tf_finger.position = gb_ui_wheel.transform.position;

                        }
                    }

                    if (index_audio_play == ObjManager.guide_step - 1) {
                        index_audio_play++;
                        audioSource.Stop();
                        audioSource.clip = audio_clips[11];
                        audioSource.Play();
                    }
                }
                break;
            case 3:
                if (audioSource.isPlaying && audioSource.clip == audio_clips[11]) {
                    tf_finger.gameObject.SetActive(false);
                } else {

                    if (Time.time < ObjManager.time_for_next) {
                        tf_finger.gameObject.SetActive(false);
                        break;
                    }
                    tf_finger.gameObject.SetActive(true);
                    animator_finger.enabled = false;

                    mark_2.SetActive(false);
                    mark_3.SetActive(true);

                    vec_view_port_point = Camera.main.WorldToViewportPoint(gb_click_xie_xing.transform.position);
                    // Same viewport-to-canvas conversion as step 2, with the +50 x offset but no y
                    // offset; the pointer is placed directly rather than eased.
                    vec_target_finger = new Vector3((vec_view_port_point.x - tf_finger.GetComponent<RectTransform>().anchorMin.x) * canvas_width + 50, (vec_view_port_point.y - tf_finger.GetComponent<RectTransform>().anchorMin.y) * canvasScaler.referenceResolution.y, 0) + new Vector3((tf_finger.GetComponent<RectTransform>().anchorMin.x - 0.5f) * canvas_width, (tf_finger.GetComponent<RectTransform>().anchorMin.y - 0.5f) * canvasScaler.referenceResolution.y, 0);
                    tf_finger.GetComponent<RectTransform>().localPosition = vec_target_finger;
                    // The hand image is hidden so only the child's click animation shows over the
                    // target.
                    tf_finger.GetComponent<Image>().enabled = false;
                    tf_finger.GetChild(0).GetComponent<Animator>().Play("FingerClick");

                    if (index_audio_play == ObjManager.guide_step - 1) {
                        index_audio_play++;
                        audioSource.Stop();
                        audioSource.clip = audio_clips[2];
                        audioSource.Play();
                    }
                }

                break;
            case 4:
                if (audioSource.isPlaying && audioSource.clip == audio_clips[2]) {
                    tf_finger.gameObject.SetActive(false);
                } else {
                    if (Time.time < ObjManager.time_for_next) {
                        tf_finger.gameObject.SetActive(false);
                        break;
                    }
                    tf_finger.gameObject.SetActive(true);

                    // Step 4 turns on gb_click_camera and gb_color_btn, and step 5 turns them off
                    // again.
                    gb_click_camera.SetActive(true);

                    mark_3.SetActive(false);
                    mark_8.SetActive(true);

                    gb_color_btn.SetActive(true);

                    if (myTouches.Length > 0) {
                        tf_finger.gameObject.SetActive(false);
                    } else {
                        tf_finger.gameObject.SetActive(true);
                        animator_finger.enabled = true;
                        animator_finger.Play("ShowColorBtn");
                        tf_finger.GetComponent<Image>().enabled = false;
                        tf_finger.GetChild(0).gameObject.SetActive(true);
                        tf_finger.GetChild(0).GetComponent<Animator>().Play("FingerClick");

                        // The clip check sits inside the no-touch branch, so clip 5 starts only on
                        // a frame with no touches.
                        if (index_audio_play == ObjManager.guide_step - 1) {
                            index_audio_play++;
                            audioSource.Stop();
                            audioSource.clip = audio_clips[5];
                            audioSource.Play();
                        }
                    }
                }
                break;
            case 5:

                if (audioSource.isPlaying && audioSource.clip == audio_clips[5]) {
                    tf_finger.gameObject.SetActive(false);
                } else {
                    if (Time.time < ObjManager.time_for_next) {
                        tf_finger.gameObject.SetActive(false);
                        break;
                    }
                    tf_finger.gameObject.SetActive(true);
                    // Camera turning is allowed from step 5 onwards.
                    ObjManager.is_can_turn_camera = true;

                    gb_click_camera.SetActive(false);

                    mark_8.SetActive(false);
                    mark_3.SetActive(true);

                    gb_color_btn.SetActive(false);

                    if (myTouches.Length > 0) {
                        // Moves the pointer 1000 units up as well as hiding it, so it is off
                        // screen if it is shown before the animator repositions it.
                        tf_finger.position = tf_finger.position + Vector3.up * 1000;
                        tf_finger.gameObject.SetActive(false);
                    } else {
                        tf_finger.gameObject.SetActive(true);

                    }
                    // Switches back from the click ripple to the hand image for the horizontal
                    // camera-turn animation.
                    tf_finger.GetComponent<Image>().enabled = true;
                    tf_finger.GetChild(0).gameObject.SetActive(false);
                    animator_finger.enabled = true;
                    animator_finger.Play("ShowCameraTurnH");

                    if (index_audio_play == ObjManager.guide_step - 1) {
                        index_audio_play++;
                        audioSource.Stop();
                        audioSource.clip = audio_clips[7];
                        audioSource.Play();
                    }
                }
                break;
            case 6:
                if (audioSource.isPlaying && audioSource.clip == audio_clips[7]) {
                    tf_finger.gameObject.SetActive(false);
                } else {
                    if (Time.time < ObjManager.time_for_next) {
                        tf_finger.gameObject.SetActive(false);
                        break;
                    }
                    tf_finger.gameObject.SetActive(true);

                    gb_click_camera.SetActive(true);
                    // Repeats the activation above; harmless, as activating an active object again
                    // has no effect.
                    tf_finger.gameObject.SetActive(true);

                    mark_3.SetActive(false);
                    mark_4.SetActive(true);

                    animator_finger.Play("ShowBtnTurn");

                    tf_finger.GetComponent<Image>().enabled = false;
                    tf_finger.GetChild(0).gameObject.SetActive(true);
                    tf_finger.GetChild(0).GetComponent<Animator>().Play("FingerClick");

                    if (index_audio_play == ObjManager.guide_step - 1) {
                        index_audio_play++;
                        audioSource.Stop();
                        audioSource.clip = audio_clips[12];
                        audioSource.Play();
                    }


                }
                break;
            case 7:
                if (audioSource.isPlaying && audioSource.clip == audio_clips[12]) {
                    tf_finger.gameObject.SetActive(false);
                } else {
                    if (Time.time < ObjManager.time_for_next) {
                        tf_finger.gameObject.SetActive(false);
                        break;
                    }
                    tf_finger.gameObject.SetActive(true);

                    gb_click_camera.SetActive(false);


                    tf_finger.gameObject.SetActive(true);

                    animator_finger.enabled = true;

                    mark_4.SetActive(false);
                    mark_5.SetActive(true);

                    animator_finger.Play("ShowBtnDelete");

                    tf_finger.GetComponent<Image>().enabled = false;
                    tf_finger.GetChild(0).gameObject.SetActive(true);
                    tf_finger.GetChild(0).GetComponent<Animator>().Play("FingerClick");

                    if (index_audio_play == ObjManager.guide_step - 1) {
                        index_audio_play++;
                        audioSource.Stop();
                        audioSource.clip = audio_clips[3];
                        audioSource.Play();
                    }
                }
                break;
            case 8:
                // These resets run on every frame of step 8, and the else branch re-enables mark_6
                // later in the same frame, so the full mask only stays visible while waiting.
                mark_5.SetActive(false);
                mark_all.SetActive(true);
                tf_finger.GetComponent<Image>().enabled = false;

                if (audioSource.isPlaying && audioSource.clip == audio_clips[3]) {
                    tf_finger.gameObject.SetActive(false);
                } else {
                    if (Time.time < ObjManager.time_for_next) {
                        tf_finger.gameObject.SetActive(false);
                        break;
                    }
                    tf_finger.gameObject.SetActive(true);

                    animator_finger.enabled = true;

                    mark_all.SetActive(false);
                    mark_6.SetActive(true);

                    animator_finger.Play("ShowComplete");
                    tf_finger.GetChild(0).gameObject.SetActive(true);
                    tf_finger.GetChild(0).GetComponent<Animator>().Play("FingerClick");

                    if (index_audio_play == ObjManager.guide_step - 1) {
                        index_audio_play++;
                        audioSource.Stop();
                        audioSource.clip = audio_clips[4];
                        audioSource.Play();
                    }
                }
                break;
            case 9:
                mark_6.SetActive(false);
                mark_all.SetActive(true);
                tf_finger.GetComponent<Image>().enabled = false;
                // Step 9 also waits on clip 8, the completion tip started after the switch, so the
                // pointer stays hidden while either clip plays.
                if (audioSource.isPlaying && (audioSource.clip == audio_clips[4] || audioSource.clip == audio_clips[8])) {
                    tf_finger.gameObject.SetActive(false);
                } else {
                    if (Time.time < ObjManager.time_for_next) {
                        tf_finger.gameObject.SetActive(false);
                        break;
                    }
                    tf_finger.gameObject.SetActive(true);
                    mark_6.SetActive(true);
                    mark_all.SetActive(false);
                    tf_finger.gameObject.SetActive(true);
                    animator_finger.enabled = true;
                    animator_finger.Play("ShowComplete");
                    tf_finger.GetChild(0).gameObject.SetActive(true);
                    tf_finger.GetChild(0).GetComponent<Animator>().Play("FingerClick");


                    if (index_audio_play == ObjManager.guide_step - 1) {
                        index_audio_play++;
                        audioSource.Stop();
                        audioSource.clip = audio_clips[0];
                        audioSource.Play();
                    }
                }
                break;
            case 10:

                mark_6.SetActive(false);
                mark_all.SetActive(true);
                tf_finger.GetComponent<Image>().enabled = false;
                if (audioSource.isPlaying && audioSource.clip == audio_clips[0]) {
                    tf_finger.gameObject.SetActive(false);
                } else {
                    if (Time.time < ObjManager.time_for_next) {
                        tf_finger.gameObject.SetActive(false);
                        break;
                    }

                    // Clip 1 is started before the checks below, so on that same frame isPlaying
                    // is already true and mark_7 is shown with the pointer hidden.
                    if (index_audio_play == ObjManager.guide_step - 1) {
                        index_audio_play++;
                        audioSource.Stop();
                        audioSource.clip = audio_clips[1];
                        audioSource.Play();

                    }

                    if (audioSource.isPlaying && audioSource.clip.Equals(audio_clips[1])) {

                        mark_7.SetActive(true);
                        tf_finger.gameObject.SetActive(false);
                    }


                    // Only after clip 1 has finished does the pointer appear on the reset button.
                    if (!audioSource.isPlaying) {
                        mark_all.SetActive(false);


                        tf_finger.gameObject.SetActive(true);

                        animator_finger.enabled = true;

                        mark_7.SetActive(true);

                        animator_finger.Play("ShowBtnReset");

                        tf_finger.GetChild(0).gameObject.SetActive(true);
                        tf_finger.GetChild(0).GetComponent<Animator>().Play("FingerClick");
                    }
                }

                break;
            // Steps 11 and up have no guide behaviour here.
            case 11:

                break;
            default:
                break;
        }

        // At step 9, ObjManager.is_play_complete_tip requests a one-off tip: clip 8 starts on the
        // first frame the audio is idle and the flag is cleared so it does not repeat; this does
        // not touch index_audio_play.
        if (ObjManager.guide_step == 9) {
            if (ObjManager.is_play_complete_tip) {
                if (!audioSource.isPlaying) {
                    audioSource.clip = audio_clips[8];
                    audioSource.Play();
                    ObjManager.is_play_complete_tip = false;
                }
            }
        }
    }
}
