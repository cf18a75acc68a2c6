/*
 * Drives a secondary camera that flies in onto the main camera when a scene is entered, and later
 * frames a saved object once a game is complete. LateUpdate runs after every Update, so the
 * Camera.main pose it reads already includes this frame's changes. Entry is a two-phase state kept
 * in is_enter_scene and is_begin_enter, and progress is published through ObjManager's static
 * flags is_entering_scene, guide_step and time_for_next. Depth 2 makes this camera draw after
 * cameras of lower depth; depth -1 hands the view back.
 */
using UnityEngine;

public class CGCamera : MonoBehaviour
{
    /// <summary>
    /// SmoothDamp velocity state; it has to persist between frames or the damping in the
    /// completed-game branch would restart every frame.
    /// </summary>
    private Vector3 vec_velocity;
    private Camera my_camera;
    private bool is_enter_scene;
    private bool is_begin_enter;
    private float x_length;
    private int y_para;
    [SerializeField]
    private GameObject gb_UIEvent;
    private int random_distance_begin = 8;
    private int random_distance_end = 12;
    private int layer_count = 4;
    private int[] r_c_l = new int[3];
    private Vector3 vec_distance_min = Vector3.zero;
    private Vector3 distance_main_camera = Vector3.zero;
    private Vector3 eulur_main_camera = Vector3.zero;
    private bool is_change_pose = true;
    private int speed_move;
    private Vector3 velocity_ref;

    private void Awake()
    {
        my_camera = gameObject.GetComponent<Camera>();
        is_enter_scene = true;
        // The start point is 8 units behind the main camera and 8*8/3, about 21.3 units, above it,
        // using y_para set just below.
        x_length = 8f;
        y_para = 3;
        is_begin_enter = true;
        speed_move = 3;
    }

    private void LateUpdate()
    {
        if (is_enter_scene)
        {
            my_camera.depth = 2f;
            // A loaded save skips the fly-in entirely and ends entry on the first frame.
            if (ObjManager.is_load_save_date)
            {
                my_camera.depth = -1;
                ObjManager.is_entering_scene = false;
                is_enter_scene = false;
                is_begin_enter = false;
                return;
            }
            if (is_begin_enter)
            {
                is_begin_enter = false;
                transform.position = Camera.main.transform.position - Camera.main.transform.forward * x_length + Camera.main.transform.up * x_length * x_length / y_para;
                ObjManager.is_entering_scene = true;
                transform.LookAt(Vector3.zero);
            }
            else
            {
                if (x_length > -1f)
                {
                    // Above 1, x_length shrinks at speed_move (3) units per second. Below 1 the
                    // step is scaled by x_length itself, so it decays geometrically: at 60 fps it
                    // loses 5% per frame and approaches 0 without crossing it.
                    x_length -= Time.deltaTime * speed_move * ((x_length / 1f > 1f) ? 1f : (x_length / 1f));
                }
                else
                {
                    x_length -= Time.deltaTime * speed_move * 0.25f;
                }
                // The offset of x_length behind plus x_length squared over y_para above traces a
                // parabola that flattens onto the main camera as x_length nears 0.
                transform.position = Camera.main.transform.position - x_length * Camera.main.transform.forward + x_length * x_length / y_para * Camera.main.transform.up;
                transform.LookAt(Vector3.zero);
                // sqrMagnitude 5e-5 is a distance of about 0.007; near the end that distance is
                // roughly x_length, so entry finishes once x_length falls below it.
                if ((transform.position - Camera.main.transform.position).sqrMagnitude < 5E-05f)
                {
                    ObjManager.is_entering_scene = false;
                    my_camera.depth = -1f;
                    is_enter_scene = false;
                    if (gb_UIEvent != null)
                    {
                        // On finishing, the scroll area is shown, the guide starts at step 1 and
                        // the current time is stored for it.
                        gb_UIEvent.GetComponent<UIEvent>().ShowScrollJiMuArea();
                    }
                    ObjManager.guide_step = 1;
                    ObjManager.time_for_next = Time.time;
                    return;
                }
            }
        }
        else
        {
            if (ObjManager.game_state == (int)enum_game_state.complete && ObjManager.all_objs_for_save.Count > 0)
            {
                my_camera.depth = 2f;
                if (Camera.main.GetComponent<JiMuCamera>().distance_main_camera != Vector3.zero)
                {
                    // Uses the saved object at save_index_camera_focus when that index is in range
                    // and non-null, otherwise the last saved object.
                    if (ObjManager.save_index_camera_focus > -1 && ObjManager.save_index_camera_focus < ObjManager.all_objs_for_save.Count && ObjManager.all_objs_for_save[ObjManager.save_index_camera_focus] != null)
                    {
                        // Eases toward the object plus JiMuCamera's offset with a 0.5 second
                        // smooth time, then aims at the object.
                        transform.position = Vector3.SmoothDamp(transform.position, ObjManager.all_objs_for_save[ObjManager.save_index_camera_focus].transform.position + Camera.main.GetComponent<JiMuCamera>().distance_main_camera, ref vec_velocity, 0.5f);
                        transform.LookAt(ObjManager.all_objs_for_save[ObjManager.save_index_camera_focus].transform);
                    }
                    else
                    {
                        transform.position = Vector3.SmoothDamp(transform.position, ObjManager.all_objs_for_save[ObjManager.all_objs_for_save.Count - 1].transform.position + Camera.main.GetComponent<JiMuCamera>().distance_main_camera, ref vec_velocity, 0.5f);
                        transform.LookAt(ObjManager.all_objs_for_save[ObjManager.all_objs_for_save.Count - 1].transform);
                    }
                }
                else
                {
                    // With a zero offset there is nothing to frame, so this camera copies the main
                    // camera's pose.
                    transform.position = Camera.main.transform.position;
                    transform.eulerAngles = Camera.main.transform.eulerAngles;
                }
            }
            // Editor state resets vec_distance_min and lowers this camera behind others.
            if (ObjManager.game_state == (int)enum_game_state.editor)
            {
                vec_distance_min = Vector3.zero;
                my_camera.depth = -1f;
            }
        }
    }
}
