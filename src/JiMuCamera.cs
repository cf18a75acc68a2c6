using UnityEngine;

/// <summary>
/// On the main camera: the pivot that ObjManager turns, and the camera's offset from the focused
/// block that CGCamera follows (zero: CGCamera takes the main camera's pose).
/// </summary>
public class JiMuCamera : MonoBehaviour
{
    public GameObject center;
    public Vector3 distance_main_camera;

    /// <summary>
    /// Makes the pose a save has just set the current one.
    /// </summary>
    public void SetPositionEulerBySavedate()
    {
        int i = ObjManager.save_index_camera_focus;
        if (i > -1 && i < ObjManager.all_objs_for_save.Count && ObjManager.all_objs_for_save[i] != null)
        {
            distance_main_camera = transform.position - ObjManager.all_objs_for_save[i].transform.position;
        }
        else
        {
            distance_main_camera = Vector3.zero;
        }
    }
}
