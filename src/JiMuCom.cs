/*
 * Controls one draggable piece that snaps to a grid, offers join points and turn poses while a
 * scene is being built, and turns into a live physics body when ObjManager fires its completion
 * delegate. Awake freezes the Rigidbody and caches colours and the default join point; Start
 * subscribes to ObjManager's completion and reset delegates and caches the turn data. On
 * completion the piece gets gravity, FixedJoints to nearby pieces in list_other_ji_mu and, if
 * powered, a driving force that FixedUpdate applies every physics step. Reset and OnDestroy
 * unsubscribe so ObjManager never calls back into a destroyed piece.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class JiMuCom : MonoBehaviour
{
    Transform tf_me;
    Rigidbody rigidbody_me;
    public Material material_me;
    Color color_normal;
    Color color_transparent;
    Collider collider_me;
    /// <summary>
    /// Delegate instances are kept so the same objects can be removed from ObjManager's multicast
    /// delegates later.
    /// </summary>
    private ObjManager.CompleteDelegate complete = null;
    private ObjManager.Reset reset = null;


    public bool is_drag_end = false;
    public bool is_join_obj = false;
    [SerializeField]
    public Transform[] my_points;
    [SerializeField]
    Transform default_point;
    Vector3 vec_tmp;
    public bool is_turn_around = false;
    /// <summary>
    /// Index into my_points of the point CalcDistanceNearestJoinPoint last returned; -1 until it
    /// finds one.
    /// </summary>
    int index_last_my_point;

    int fixed_joint_length;
    FixedJoint[] fixedJointsList;

    public Transform[] list_tf_turn_point;
    [SerializeField]
    Vector3[] list_vec_turn_position;
    [SerializeField]
    Vector3[] list_vec_turn_direction;
    /// <summary>
    /// Counts SetTurnAngle calls; taken modulo the number of turn points, it picks the next pose in
    /// the cycle.
    /// </summary>
    int flag_turn = 0;
    public int index_in_objs;

    public int radius = 0;
    public List<Transform> list_other_ji_mu;
    List<int> list_index_should_be_delete;

    public bool is_power = false;
    /// <summary>
    /// Set only when a powered piece is released into play; from then on FixedUpdate drives it.
    /// </summary>
    bool is_out_power = false;

    public List<int> list_index_for_last_used_point;
    public List<int> list_index_for_last_used_point_trigger;
    public Transform tf_jimu_for_joint_obj = null;

    public GameObject[] gb_face_normal;
    public GameObject gb_TriggerBox;
    public bool is_show_rigidbody_velocity = false;
    public bool is_collider_jimu = false;

    public Transform tf_direction_power;
    Vector3 vec_direction_power;

    public float power_value = 0;

    float power_value_limit = 0;
    public GameObject gb_power_particle;

    public GameObject gb_wheel;

    public Transform tip_cube;

    public Texture2D[] list_texture;

    public int index_color_material_texture;


    Vector3 default_euler;
    WheelCollider wheel_collider;
    float motorTorque = 40;
    public bool is_right_wheel = true;

    public bool is_on_ground_for_join = false;
    public bool is_on_ground = false;
    public bool is_complex = false;
    bool is_suspend = false;
    public bool is_only_up = false;

    public GameObject gb_turn;
    public int index_axis;


    /// <summary>
    /// Per-instance setup that must run before Start, because Start and later calls read
    /// material_me, collider_me and default_point.
    /// </summary>
    void Awake()
    {
        tf_me = GetComponent<Transform>();

        rigidbody_me = GetComponent<Rigidbody>();

        // Reading Renderer.material gives this piece its own material instance, so colour and
        // texture changes affect only this piece.
        material_me = tf_me.GetComponent<Renderer>().material;

        // When the piece's own mesh is hidden, colours and textures are applied to the visible
        // gb_turn mesh instead.
        if (!tf_me.GetComponent<MeshRenderer>().enabled && gb_turn != null && gb_turn.GetComponent<MeshRenderer>() != null)
        {
            material_me = gb_turn.GetComponent<Renderer>().material;
        }

        collider_me = GetComponent<Collider>();
        color_normal = new Color(material_me.GetColor("_Color").r, material_me.GetColor("_Color").g, material_me.GetColor("_Color").b, material_me.GetColor("_Color").a);
        // Same colour at alpha 0.7, used by SetColorTransparent and undone by SetColorNormal.
        color_transparent = new Color(material_me.GetColor("_Color").r, material_me.GetColor("_Color").g, material_me.GetColor("_Color").b, 0.7f);

        rigidbody_me.useGravity = false;
        // While editing, the piece has no gravity and is fully frozen;
        // SetRigidbodySettingUnFreezeAllGravite releases it.
        rigidbody_me.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
        rigidbody_me.interpolation = RigidbodyInterpolation.Interpolate;
        SetDefaultPoint();

        index_last_my_point = -1;
        flag_turn = 0;

        list_index_should_be_delete = new List<int>();
        is_out_power = false;

        list_index_for_last_used_point = new List<int>();
        list_index_for_last_used_point_trigger = new List<int>();
        tf_jimu_for_joint_obj = null;

        power_value = 0;
        power_value_limit = 0;

        motorTorque = 40;
        default_euler = tf_me.transform.eulerAngles;


    }

	/// <summary>
	/// Subscribes to ObjManager and caches each turn point's offset and direction in local terms,
	/// so SetTurnAngle can pose the piece against any target transform.
	/// </summary>
	void Start ()
    {
        complete = new ObjManager.CompleteDelegate(SetRigidbodySettingUnFreezeAllGravite);
        ObjManager.completeDelegate += complete;
        reset = new ObjManager.Reset(Reset);
        ObjManager.reset += reset;

        collider_me.material = ObjManager.physicMaterial;

        list_vec_turn_position = new Vector3[list_tf_turn_point.Length];
        list_vec_turn_direction = new Vector3[list_tf_turn_point.Length];
        for (int i = 0; i < list_tf_turn_point.Length; i++)
        {
            // Offset of this piece in the turn point's local space, scaled by that point's local
            // scale, with y negated. SetTurnAngle flips the direction's y back.
            list_vec_turn_position[i] = new Vector3(list_tf_turn_point[i].InverseTransformPoint(tf_me.position).x * list_tf_turn_point[i].transform.localScale.x,
                                                    -list_tf_turn_point[i].InverseTransformPoint(tf_me.position).y * list_tf_turn_point[i].transform.localScale.y,
                                                    list_tf_turn_point[i].InverseTransformPoint(tf_me.position).z * list_tf_turn_point[i].transform.localScale.z);
            list_vec_turn_direction[i] = tf_me.InverseTransformDirection(list_tf_turn_point[i].up);
        }
            
        HideAllFaceNormal();
        VisableAllJointPoint(false);
	}

    /// <summary>
    /// Runs every physics step: it holds the piece still until the drag ends and drives powered
    /// pieces once they are live.
    /// </summary>
    void FixedUpdate()
    {
        if (!is_drag_end)
        {
            // Zeroing velocity every step keeps an unreleased piece from drifting under contacts.
            rigidbody_me.velocity = Vector3.zero;
        } 

        if (is_out_power)
        {
            if (gb_power_particle != null && !gb_power_particle.activeInHierarchy)
            {
                gb_power_particle.SetActive(true);
            }
            
            if (gb_wheel != null && wheel_collider != null)
            {
                // Torque grows without limit from 40: with a 0.02 s fixed step it gains 8 per
                // step, or 400 per second.
                motorTorque += 400f * Time.fixedDeltaTime;
                wheel_collider.motorTorque = motorTorque;
            }
            else
            {
                // Speed is shared among all saved pieces. For example, power_count 2 and 7 saved
                // pieces give 2*14/7 = 4 units per second along the current up axis of
                // tf_direction_power. This needs at least one saved piece.
                rigidbody_me.velocity = tf_direction_power.up * ObjManager.power_count * 14 / ObjManager.all_objs_for_save.Count;
            }
        }
    }

    /// <summary>
    /// Puts the piece back into the frozen editing state that Awake sets up.
    /// </summary>
    public void SetRigidbodySettingFreezeAll()
    {
        rigidbody_me.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
    }
    /// <summary>
    /// Handler for ObjManager's completion delegate. In guide mode it only records the piece, once,
    /// in all_objs_for_save; otherwise it turns the piece into a live body and welds it to its
    /// neighbours.
    /// </summary>
    void SetRigidbodySettingUnFreezeAllGravite()
    {
        if (ObjManager.is_under_guide)
        {
            if (!ObjManager.all_objs_for_save.Contains(tf_me.gameObject))
            {
                ObjManager.all_objs_for_save.Add(tf_me.gameObject);
            }
        }
        else
        {
            rigidbody_me.constraints = RigidbodyConstraints.None;
            rigidbody_me.useGravity = true;
            // A centre of mass 0.3 units below the pivot, together with the small mass, makes the
            // released piece sit lower and settle more steadily.
            rigidbody_me.centerOfMass = -Vector3.up * 0.3f;
            rigidbody_me.mass = 0.2f;
            HideAllFaceNormal();
            ShowTipCube(false);
            VisableAllJointPoint(false);
            // The Animator is removed so scale animations from DragEndScaleEffect no longer set
            // the transform once physics takes over.
            Destroy(GetComponent<Animator>());
            if (gb_TriggerBox != null)
            {
                gb_TriggerBox.SetActive(false);
            }
            
            if (list_index_should_be_delete != null && list_index_should_be_delete.Count > 0)
            {
                list_index_should_be_delete.Clear();
            }
            for (int i = 0; i < list_other_ji_mu.Count; i++)
            {
                if (list_other_ji_mu[i] == null)
                {
                    continue;
                }
                if (Vector3.Angle(list_other_ji_mu[i].position - tf_me.position, Vector3.up) >75 && Vector3.Angle(list_other_ji_mu[i].position - tf_me.position, Vector3.up) < 75)
                {
                    list_index_should_be_delete.Add(i);
                    continue;
                }
                else
                {
                    // Each neighbour gets a new FixedJoint. The scan below then attaches every
                    // joint that still has no body, including the new one, to that neighbour.
                    gameObject.AddComponent<FixedJoint>();
                    fixedJointsList = GetComponents<FixedJoint>();
                    fixed_joint_length = fixedJointsList.Length;
                    if (fixed_joint_length > 0)
                    {
                        for (int j = 0; j < fixed_joint_length; j++)
                        {
                            if (fixedJointsList[j].connectedBody == null)
                            {
                                fixedJointsList[j].connectedBody = list_other_ji_mu[i].GetComponent<Rigidbody>();
                                // Joints of a powered piece never break; other joints use
                                // ObjManager's play strength for both force and torque.
                                fixedJointsList[j].breakForce = is_power ? Mathf.Infinity : ObjManager.fixed_joint_value_for_play;
                                fixedJointsList[j].breakTorque = is_power ? Mathf.Infinity : ObjManager.fixed_joint_value_for_play;
                            }
                        }
                    }
                }
            }

            fixedJointsList = GetComponents<FixedJoint>();
            fixed_joint_length = fixedJointsList.Length;
            if (fixed_joint_length > 0)
            {
                for (int j = 0; j < fixed_joint_length; j++)
                {
                    if (fixedJointsList[j].connectedBody != null)
                    {
                        // Squared distance over 1.5 (about 1.22 units) counts as not touching:
                        // that joint loses its body and is set to break under any force. Closer
                        // joints have their strengths refreshed.
                        if ((tf_me.position - fixedJointsList[j].connectedBody.transform.position).sqrMagnitude > 1.5f)
                        {
                            fixedJointsList[j].connectedBody = null;
                            fixedJointsList[j].breakForce = 0;
                            fixedJointsList[j].breakTorque = 0;
                        }
                        else
                        {
                            fixedJointsList[j].breakForce = is_power ? Mathf.Infinity : ObjManager.fixed_joint_value_for_play;
                            fixedJointsList[j].breakTorque = is_power ? Mathf.Infinity : ObjManager.fixed_joint_value_for_play;
                        }
                    }
                }
            }

            if (is_power)
            {
                is_out_power = true;
                if (gb_wheel != null)
                {
                    // The wheel collider is enabled only now, so a wheel has no effect while the
                    // scene is being built.
                    wheel_collider = gb_wheel.GetComponent<WheelCollider>();
                    wheel_collider.enabled = true;
                }
                if (tf_direction_power != null)
                {
                    vec_direction_power = tf_direction_power.up;
                }
            }
        }
    }

    /// <summary>
    /// Handler for ObjManager's reset delegate. It unsubscribes first, then lets ObjManager release
    /// the piece before the GameObject is destroyed.
    /// </summary>
    public void Reset()
    {
        ObjManager.completeDelegate -= complete;
        ObjManager.reset -= reset;
        ObjManager.DestroyObj(tf_me.gameObject);
        DestroyObject(tf_me.gameObject);
    }

    /// <summary>
    /// Chooses the point used to place the piece and registers points with ObjManager. A join
    /// object uses its child "end". Otherwise points are registered in order up to and including
    /// the first one whose up faces straight down; later points are not added.
    /// </summary>
    void SetDefaultPoint()
    {
        if(is_join_obj)
        {
            default_point = tf_me.FindChild("end");
            ObjManager.all_end_join.Add(default_point);
        }
        else if(my_points.Length > 0)
        {
            for (int i = 0; i < my_points.Length; i++)
            {
                ObjManager.all_point.Add(my_points[i]);
                // Unity's Vector3 equality tolerates tiny float differences, so a point rotated
                // almost exactly downward still matches.
                if (my_points[i].up == -Vector3.up)
                {
                    default_point = my_points[i];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the unused join point closest to pos, or null for a join object that is not complex,
    /// for a piece with no points, or when every point is in list_index_for_last_used_point. It
    /// also records the chosen index in index_last_my_point.
    /// </summary>
    public Transform CalcDistanceNearestJoinPoint(Vector3 pos)
    {
        Transform nearest_point = null;
        if (!is_join_obj || is_complex)
        {
            if (my_points.Length > 0)
            {
                bool is_once = false;
                for (int i = 0; i < my_points.Length; i++)
                {
                    if (list_index_for_last_used_point.Count == 0 || ( !list_index_for_last_used_point.Contains(i)))
                    {
                        if (!is_once)
                        {
                            nearest_point = my_points[i];
                            is_once = true;
                            index_last_my_point = i;
                        }
                        else
                        {
                            // Squared distances are compared, which keeps the order of distances
                            // without a square root. With points 1 and 3 units away, 1 < 9 picks
                            // the first.
                            if ((my_points[i].position - pos).sqrMagnitude < (nearest_point.position - pos).sqrMagnitude)
                            {
                                nearest_point = my_points[i];
                                index_last_my_point = i;
                            }
                        }
                    }
                }
            }
        }
        return nearest_point;
    }


    public void SetLastJoinPoint()
    {
        
    }

    void OnDestroy()
    {
        ObjManager.completeDelegate -= complete;
        ObjManager.reset -= reset;
    }

    /// <summary>
    /// Steps to the next cached turn pose against tf. With three turn points, successive calls use
    /// indices 1, 2, 0, 1, and so on. The piece is placed at the stored offset plus a lift along
    /// tf's up equal to that offset's length.
    /// </summary>
    public void SetTurnAngle(Transform tf)
    {
        if (list_tf_turn_point.Length > 0)
        {
            int index_tmp = ++flag_turn % list_tf_turn_point.Length;

            tf_me.position = tf.TransformPoint(list_vec_turn_position[index_tmp]) + tf.TransformDirection(Vector3.up) * list_vec_turn_position[index_tmp].magnitude;
            // The y of the stored direction is flipped back, which undoes the negation applied in
            // Start.
            tf_me.up = tf.TransformDirection(list_vec_turn_direction[index_tmp].x, -list_vec_turn_direction[index_tmp].y,list_vec_turn_direction[index_tmp].z);


        }
    }

    public void SetColorTransparent()
    {
        if (material_me == null)
        {
            return;
        }
        material_me.SetColor("_Color", color_transparent);
    }

    public void SetColorNormal()
    {
        if (material_me == null)
        {
            return;
        }
        material_me.SetColor("_Color", color_normal);
    }

    /// <summary>
    /// is_collider_jimu reports contact with another piece of this type; any exit from such a piece
    /// clears it, even if another contact remains.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.GetComponent<JiMuCom>() != null)
        {
            is_collider_jimu = true;
        }
    }

    void OnCollisionStay(Collision other)
    {
        if (!is_drag_end && other.gameObject.GetComponent<JiMuCom>() != null)
        {
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.GetComponent<JiMuCom>() != null)
        {
            is_collider_jimu = false;
            
        }
    }

    /// <summary>
    /// Snaps each axis down to a whole number, then shifts it outward by half the radius. With
    /// radius 1, x = 2.3 becomes 2.5 and x = -2.3 becomes -3.5. Any axis within 0.01 of zero
    /// becomes exactly zero.
    /// </summary>
    void SetPositionByBox()
    {
        if (!is_drag_end)
        {
            
            if (!is_join_obj)
            {
                tf_me.position = new Vector3
                (
                    (Mathf.FloorToInt(tf_me.position.x) + Mathf.Sign(tf_me.position.x) * radius * 0.5f) * (Mathf.Abs(tf_me.position.x) < 0.01f ? 0 : 1),
                    (Mathf.FloorToInt(tf_me.position.y) + Mathf.Sign(tf_me.position.y) * radius * 0.5f) * (Mathf.Abs(tf_me.position.y) < 0.01f ? 0 : 1),
                    (Mathf.FloorToInt(tf_me.position.z) + Mathf.Sign(tf_me.position.z) * radius * 0.5f) * (Mathf.Abs(tf_me.position.z) < 0.01f ? 0 : 1)
                );
            }
        }

    }
    /// <summary>
    /// Shows only the first face marker whose forward lies within 10 degrees of the reverse of the
    /// given normal; all the others stay hidden.
    /// </summary>
    public void ShowFaceNormal(Vector3 up_normal_compare)
    {
        HideAllFaceNormal();
        if (gb_face_normal.Length > 0)
        {
            for (int i = 0; i < gb_face_normal.Length; i++)
            {
                if (Vector3.Angle(gb_face_normal[i].transform.forward, -up_normal_compare) < 10)
                {
                    gb_face_normal[i].SetActive(true);
                    break;
                }
            }
        }
    }

    public void HideAllFaceNormal()
    {
        if (gb_face_normal.Length > 0)
        {
            for (int i = 0; i < gb_face_normal.Length; i++)
            {
                gb_face_normal[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows or hides the renderer of each join point; null entries are skipped.
    /// </summary>
    public void VisableAllJointPoint(bool visable)
    {
        if (my_points.Length > 0)
        {
            for (int i = 0; i < my_points.Length; i++)
            {
                if (my_points[i] != null)
                {
                    my_points[i].gameObject.GetComponent<Renderer>().enabled = visable;
                }
            }
        }
    }

    public void ShowTipCube(bool bl)
    {
        if (tip_cube != null)
        {
            tip_cube.gameObject.SetActive(bl);
        }
    }

    /// <summary>
    /// Applies the texture chosen globally through ObjManager.color_ji_mu and remembers its index,
    /// so SetMaterialColor can apply it again later. That index must be within list_texture.
    /// </summary>
    public void ChangeMaterialColor()
    {
        if (list_texture.Length > 0)
        {
            if (material_me == null)
            {
                return;
            }
            material_me.mainTexture = list_texture[ObjManager.color_ji_mu];
            index_color_material_texture = ObjManager.color_ji_mu;
        }
    }

    public void SetMaterialColor()
    {
        if (list_texture.Length > 0)
        {
            if (material_me == null)
            {
                return;
            }
            material_me.mainTexture = list_texture[index_color_material_texture];
        }
    }

    public void SetDefaultEuler()
    {
        tf_me.eulerAngles = default_euler;
    }

    /// <summary>
    /// Picks a shrink clip by the current y scale: below 2, below 3 or below 6; at 6 and above
    /// nothing happens. For example, a y scale of 2.5 plays "JiMuBigToSmallCaoDi".
    /// </summary>
    float DragEndScaleEffectValue = 1;
    public void DragEndScaleEffect()
    {
        if (GetComponent<Animator>() != null)
        {
            if (tf_me.localScale.y < 2)
            {
                if (GetComponent<MeshCollider>() == null)
                {
                    GetComponent<Animator>().Play("JiMuBigToSmall");
                }
                else
                {
                    // Pieces with a MeshCollider skip the clip: the Animator is stopped and the
                    // clip's end scale, such as 0.97, is set at once.
                    GetComponent<Animator>().Stop();
                    tf_me.localScale = Vector3.one * 0.97f;
                }
            }
            else if (tf_me.localScale.y < 3)
            {
                if (GetComponent<MeshCollider>() == null)
                {
                    GetComponent<Animator>().Play("JiMuBigToSmallCaoDi");
                }
                else
                {
                    GetComponent<Animator>().Stop();
                    tf_me.localScale = Vector3.one * 2.48f;
                }
            }
            else if (tf_me.localScale.y < 6)
            {
                if (GetComponent<MeshCollider>() == null)
                {
                    GetComponent<Animator>().Play("JiMuBigToSmall2");
                }
                else
                {
                    GetComponent<Animator>().Stop();
                    tf_me.localScale = Vector3.one * 4.85f;
                }
            }

        }
    }

    /// <summary>
    /// Adds or removes the index of point tf in the trigger-used list, never storing it twice; only
    /// the first matching point is handled.
    /// </summary>
    public void SetUsedJointPoint(Transform tf,bool flag)
    {
        for (int i = 0; i < my_points.Length; i++)
        {
            if (my_points[i] == tf)
            {
                if (flag && !list_index_for_last_used_point_trigger.Contains(i))
                {
                    list_index_for_last_used_point_trigger.Add(i);
                }
                else if(!flag && list_index_for_last_used_point_trigger.Contains(i))
                {
                    list_index_for_last_used_point_trigger.Remove(i);
                }
                break;
            }
        }
    }
    public void SetListTriggerToList()
    {
        for (int i = 0; i < list_index_for_last_used_point_trigger.Count; i++)
        {
            
        }
    }
}
