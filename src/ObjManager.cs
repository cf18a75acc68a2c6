/*
 * Keeps the shared state of a block-building scene in static fields and moves that state between
 * the scene, save files and PlayerPrefs. Awake copies inspector assets into statics, builds the
 * shared physics material and starts the looping background audio. Start fills the save list with
 * one item per counted slot. SaveDataLocal turns each JiMuCom object in all_objs_for_save into a
 * SaveDate and binary-serializes a MySaveClass to a numbered slot file or a guide file.
 * LoadSaveDate reverses this in two passes, first instantiating every block and then restoring
 * state and FixedJoint links by list index. Complete welds nearby points before saving, and Back,
 * DeleteObj and DeleteSaveDate remove blocks or files while keeping list indices and the
 * PlayerPrefs count in step.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Inspector fields are instance members; Awake copies several of them into statics so that the
/// static methods can reach them, and DontDestroyOnLoad keeps this object across scene loads.
/// </summary>
public class ObjManager : MonoBehaviour
{
    public static readonly ObjManager objManager = new ObjManager();
    //构造方法
    private ObjManager() { }
    /// <summary>
    /// Prefabs indexed by SaveDate.index_in_objs; Awake shares this array as the static jimu used
    /// by LoadSaveDate.
    /// </summary>
    public GameObject[] objs;
    public static GameObject[] jimu;
    public static Scrollbar scrollbar;

    public delegate void CompleteDelegate();
    /// <summary>
    /// Invoked at the end of Complete; OnDestroy sets it to null.
    /// </summary>
    public static CompleteDelegate completeDelegate;

    public delegate void SetIsTurn(bool value);
    public static SetIsTurn set_is_turn;

    public delegate void Reset();
    /// <summary>
    /// Invoked by ResetAllJiMu after the blocks are destroyed; OnDestroy sets it to null.
    /// </summary>
    public static Reset reset;

    public static PhysicMaterial physicMaterial;

    /// <summary>
    /// Transforms whose parent's Rigidbody gets a FixedJoint in Complete when one of them lies near
    /// a transform in all_point.
    /// </summary>
    public static List<Transform> all_end_join = new List<Transform>();
    public static List<Transform> all_point = new List<Transform>();

    public static Transform tf_last_obj;
    public static Transform tf_last_clike_obj;
    public static Transform tf_last_ray_hit_obj;

    public static int cursor_offset;
    public Texture2D texture_cursor;
    public static Texture2D cursor_icon;
    /// <summary>
    /// Placed blocks in build order. SaveDate index fields refer to positions in this list, and a
    /// null entry keeps the positions of the entries after it unchanged.
    /// </summary>
    public static List<GameObject> all_objs_for_save;
    private static GameObject gb_for_back;
    private static JiMuCom ji_mu_com_for_back;

    /// <summary>
    /// True when the current build belongs to a slot; SaveDataLocal then overwrites slot
    /// num_load_save_date instead of appending a new one.
    /// </summary>
    public static bool is_load_save_date;
    /// <summary>
    /// Slot number starting at 1; LoadSaveDate returns at once for 0.
    /// </summary>
    public static int num_load_save_date;
    /// <summary>
    /// Number of saved slots as last read from or written to the PlayerPrefs key JiMuSaveDateCount.
    /// </summary>
    public static int count_save_date;

    /// <summary>
    /// Break force and torque for the joints Complete creates; Awake sets it to infinity, so those
    /// joints don't break unless another value is assigned.
    /// </summary>
    public static float fixed_joint_value_for_play;

    //用来保存多个聚木的形态
    [Serializable]
    public class SaveDate
    {
        /// <summary>
        /// Vectors are stored as three-element float arrays in x, y, z order.
        /// </summary>
        public float[] pos;
        /// <summary>
        /// Euler angles cut to whole degrees by SaveDataLocal.
        /// </summary>
        public float[] euler;
        public int length_my_point;
        /// <summary>
        /// One entry per my_points slot, holding the point's name or the string "null" for an empty
        /// slot; LoadSaveDate acts only on the "null" entries.
        /// </summary>
        public string[] content_my_point;
        public bool is_join_obj;
        /// <summary>
        /// Index into jimu of the prefab to instantiate.
        /// </summary>
        public int index_in_objs;
        /// <summary>
        /// Position in all_objs_for_save, equal to the array index this SaveDate is stored at.
        /// </summary>
        public int index_in_all_obj_for_save;
        /// <summary>
        /// One entry per FixedJoint on the block: the all_objs_for_save index of the connected
        /// body, or -1 when the joint has none.
        /// </summary>
        public int[] all_joint_obj;
        public int radius;
        public bool is_power;
        public List<int> list_index_for_last_used_point;
        /// <summary>
        /// all_objs_for_save index of tf_jimu_for_joint_obj, or -1 when there is none.
        /// </summary>
        public int index_tf_jimu_for_joint_obj;
        /// <summary>
        /// Every SaveDate in a file gets the same camera values; on load the last non-null entry's
        /// values are the ones left in place.
        /// </summary>
        public float[] pos_camera;
        public float[] euler_camera;
        public int index_camera_focus;
        public int distance_camera_adjuest;
        public int index_color_material_texture;
        /// <summary>
        /// -1 in all three parts marks a block without gb_wheel.
        /// </summary>
        public float[] wheel_euler;
        /// <summary>
        /// Left as zeros when the block has no gb_turn.
        /// </summary>
        public float[] gb_turn_euler;
        public float[] gb_turn_localPosition;
        public float[] gb_center_pos;
        public float[] center_euler;
    }

    /// <summary>
    /// Root object of each save file.
    /// </summary>
    [Serializable]
    public class MySaveClass
    {
        /// <summary>
        /// Number of saved blocks whose is_power is set.
        /// </summary>
        public int power_count;
        /// <summary>
        /// Same length and order as all_objs_for_save at save time, with null wherever the list
        /// held null or an object without JiMuCom.
        /// </summary>
        public SaveDate[] my_save_dates;
    }

    //只允许读取存档中用到的类型
    private sealed class SaveDateBinder : SerializationBinder
    {
        /// <summary>
        /// Called by BinaryFormatter for each type named in the stream while LoadSaveDate
        /// deserializes; it maps the save classes directly and accepts only a narrow set of other
        /// types.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(MySaveClass).FullName) return typeof(MySaveClass);
            if (typeName == typeof(SaveDate).FullName) return typeof(SaveDate);
            if (typeName == typeof(SaveDate[]).FullName) return typeof(SaveDate[]);
            // The full name of List<int> embeds the assembly-qualified name of its element type,
            // so only its prefix is compared.
            if (typeName.StartsWith("System.Collections.Generic.List`1[[System.Int32,")) return typeof(List<int>);
            // With false, GetType returns null instead of throwing when the name can't be
            // resolved.
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            // Accepted only when the type is primitive or string, or is an array whose element
            // type is primitive or string, such as the float[] and string[] fields of SaveDate.
            if (type != null && (type.IsPrimitive || type == typeof(string)
                || (type.IsArray && (type.GetElementType().IsPrimitive || type.GetElementType() == typeof(string)))))
            {
                return type;
            }
            // Any other type stops deserialization with this exception, which LoadSaveDate does
            // not catch.
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }

    /// <summary>
    /// Editor camera state kept between scenes; vec_one_10000 in these two fields means unset (see
    /// Awake).
    /// </summary>
    public static Vector3 vec_pos_camera_for_editor;
    public static Vector3 vec_euler_camera_for_editor;
    public static Vector3 vec_one_10000;
    /// <summary>
    /// all_objs_for_save index of the focused block, or -1 for none; DeleteObj removes that block
    /// and SaveDataLocal writes the value into every SaveDate.
    /// </summary>
    public static int save_index_camera_focus;
    public static int save_distance_camera_adjuest;
    private static GameObject gb_delete;

    //0状态表示编辑，1状态表示可以整体运动
    public static int game_state;

    public static int color_ji_mu;

    public static Transform tf_change_color;

    public static bool is_entering_scene;

    /// <summary>
    /// Parent under which Start places one ui_item per saved slot; OpenSaveDateList checks its
    /// child count.
    /// </summary>
    [SerializeField]
    private GameObject list_save_date;
    [SerializeField]
    private GameObject ui_item;
    [SerializeField]
    private GameObject error_tip;

    public AudioClip clip_bmg;
    public static AudioClip clip_bmg_s;
    public AudioClip clip_an_niu;
    public static AudioClip clip_an_niu_s;
    public AudioClip clip_fang_zhi_ji_mu;
    public static AudioClip clip_fang_zhi_ji_mu_s;
    public AudioClip clip_UI_ji_mu;
    public static AudioClip clip_UI_ji_mu_s;
    public AudioClip clip_xuan_ze_yan_se;
    public static AudioClip clip_xuan_ze_yan_se_s;
    public AudioClip clip_guide_tip;
    public static AudioClip clip_guide_tip_s;

    public static AudioSource audio_source;

    public static bool is_under_guide;
    public static bool is_guiding;

    public SaveDate[] MySaveDates;

    public AudioClip wellcome_clip;

    public static int guide_step;

    public static float time_for_next;

    public static bool is_play_complete_tip;

    public static bool is_play_let_go;

    public static bool is_can_turn_camera;

    /// <summary>
    /// Count of powered blocks from the latest save or load.
    /// </summary>
    public static int power_count;
    /// <summary>
    /// Sets the static defaults and starts the audio; because of DontDestroyOnLoad, this object and
    /// its AudioSource survive scene loads.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
        jimu = objs;

        // Shared block material with friction 0.45 and no bounce, each averaged with the other
        // collider's value on contact.
        physicMaterial = new PhysicMaterial("JiMuPM");
        physicMaterial.dynamicFriction = 0.45f;
        physicMaterial.staticFriction = 0.45f;
        physicMaterial.frictionCombine = PhysicMaterialCombine.Average;
        physicMaterial.bounceCombine = PhysicMaterialCombine.Average;
        physicMaterial.bounciness = 0;

        cursor_offset = 200;
        cursor_icon = texture_cursor;

        fixed_joint_value_for_play = float.PositiveInfinity;
        // Vector3.one * 10000 marks the editor camera position and angles as not yet set; any code
        // that checks for it must compare against vec_one_10000, not zero.
        vec_one_10000 = Vector3.one * 10000;
        vec_euler_camera_for_editor = vec_one_10000;
        vec_pos_camera_for_editor = vec_one_10000;
        // -1 means that no block is focused.
        save_index_camera_focus = -1;
        save_distance_camera_adjuest = 0;

        game_state = (int)enum_game_state.editor;
        color_ji_mu = (int)enum_color_ji_mu.red;

        //make audio can play inside build in windows
        clip_UI_ji_mu_s = clip_UI_ji_mu;
        clip_an_niu_s = clip_an_niu;
        clip_bmg_s = clip_bmg;
        clip_fang_zhi_ji_mu_s = clip_fang_zhi_ji_mu;
        clip_xuan_ze_yan_se_s = clip_xuan_ze_yan_se;
        clip_guide_tip_s = clip_guide_tip;

        // Requires an AudioSource on this object; ignoreListenerVolume keeps the music level
        // independent of AudioListener.volume.
        audio_source = GetComponent<AudioSource>();
        audio_source.ignoreListenerVolume = true;
        audio_source.clip = clip_bmg_s;
        // Play starts before volume and loop are set, and both settings still take effect on the
        // playing source.
        audio_source.Play();
        audio_source.volume = 0.7f;
        audio_source.loop = true;

        is_entering_scene = true;

        all_objs_for_save = new List<GameObject>();

        guide_step = 0;

        // A separate object plays the welcome clip once at full volume, apart from the background
        // loop.
        GameObject gb_wellcome_audiosource = new GameObject("gb_wellcome_audiosource");
        gb_wellcome_audiosource.AddComponent<AudioSource>();
        gb_wellcome_audiosource.GetComponent<AudioSource>().clip = wellcome_clip;
        gb_wellcome_audiosource.GetComponent<AudioSource>().ignoreListenerVolume = true;
        gb_wellcome_audiosource.GetComponent<AudioSource>().volume = 1f;
        gb_wellcome_audiosource.transform.position = transform.position;
        gb_wellcome_audiosource.GetComponent<AudioSource>().Play();
    }

    // Use this for initialization
    void Start()
    {
        // Slots are numbered from 1 to JiMuSaveDateCount to match the ji_mu_save_N file names;
        // each button's text carries the number that ItemButtonClick reads back.
        if (PlayerPrefs.HasKey("JiMuSaveDateCount"))
        {
            int num = PlayerPrefs.GetInt("JiMuSaveDateCount");
            GameObject gb;
            for (int i = 1; i <= num; ++i)
            {
                gb = Instantiate(ui_item);

                gb.SetActive(true);
                gb.GetComponentInChildren<Text>().text = i.ToString();
                gb.transform.SetParent(list_save_date.transform);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape leaves through onQuitJiMu, which destroys this object and loads the "start"
        // scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            onQuitJiMu();
        }
    }

    public void ItemButtonClick(Text numText)
    {
        // Convert.ToInt16 throws on non-numeric text or on values above 32767; 0 and negative
        // numbers are ignored. A valid number sets the load flags and then loads scene_ji_mu.
        int temp = Convert.ToInt16(numText.text);
        if (temp > 0)
        {
            num_load_save_date = temp;
            is_load_save_date = true;
			UnityControl.SendShowTableScreen (SceneNames.scene_ji_mu);
            Application.LoadLevel(SceneNames.scene_ji_mu);
        }
    }

    //保存编辑器中的聚木形态，用来进下一次游戏读取,也用于运动新聚木加载椅子
    public static void SaveDataLocal()
    {
        //判断是否应该进行保存
        if (all_objs_for_save.Count < 1)
        {
            // With no placed blocks, nothing is written and no slot is created.
            return;
        }

        // Builds one SaveDate per list slot by index, so SaveDate k describes all_objs_for_save[k]
        // and joint targets can be stored as list indices.
        MySaveClass my_save_class = new MySaveClass();
        my_save_class.my_save_dates = new SaveDate[all_objs_for_save.Count];

        // Null entries are skipped and leave a null SaveDate in the array; LoadSaveDate keeps
        // their places empty.
        for (int i = 0; i < my_save_class.my_save_dates.Length; ++i)
        {
            if (all_objs_for_save[i] == null)
            {
                continue;
            }
            JiMuCom ji_mu_com = all_objs_for_save[i].GetComponent<JiMuCom>();
            if (ji_mu_com != null)
            {
                // my_save_class.power_count starts at 0 for each save and counts the powered
                // blocks; the static power_count is updated on each increment.
                if (ji_mu_com.is_power)
                {
                    my_save_class.power_count++;
                    power_count = my_save_class.power_count;
                }
                //初始化
                my_save_class.my_save_dates[i] = new SaveDate();

                my_save_class.my_save_dates[i].pos = new float[3] { all_objs_for_save[i].transform.position.x, all_objs_for_save[i].transform.position.y, all_objs_for_save[i].transform.position.z };
                //去掉小数部分转化为float类型的数据
                my_save_class.my_save_dates[i].euler = new float[3] {
                    all_objs_for_save[i].transform.eulerAngles.x - all_objs_for_save[i].transform.eulerAngles.x%1,
                    all_objs_for_save[i].transform.eulerAngles.y - all_objs_for_save[i].transform.eulerAngles.y%1,
                    all_objs_for_save[i].transform.eulerAngles.z - all_objs_for_save[i].transform.eulerAngles.z%1};
                my_save_class.my_save_dates[i].index_in_all_obj_for_save = i;
                my_save_class.my_save_dates[i].index_in_objs = ji_mu_com.index_in_objs;
                my_save_class.my_save_dates[i].length_my_point = ji_mu_com.my_points.Length;
                my_save_class.my_save_dates[i].content_my_point = new string[ji_mu_com.my_points.Length];

                my_save_class.my_save_dates[i].radius = ji_mu_com.radius;
                my_save_class.my_save_dates[i].is_power = ji_mu_com.is_power;
                my_save_class.my_save_dates[i].list_index_for_last_used_point = ji_mu_com.list_index_for_last_used_point;
                my_save_class.my_save_dates[i].pos_camera = new float[3];
                my_save_class.my_save_dates[i].euler_camera = new float[3];
                my_save_class.my_save_dates[i].wheel_euler = new float[3];
                my_save_class.my_save_dates[i].gb_turn_euler = new float[3];
                my_save_class.my_save_dates[i].gb_turn_localPosition = new float[3];
                // The camera and JiMuCamera center transforms are read for every block, so
                // Camera.main must carry a JiMuCamera whenever a block is saved.
                my_save_class.my_save_dates[i].pos_camera[0] = Camera.main.transform.position.x;
                my_save_class.my_save_dates[i].pos_camera[1] = Camera.main.transform.position.y;
                my_save_class.my_save_dates[i].pos_camera[2] = Camera.main.transform.position.z;
                my_save_class.my_save_dates[i].euler_camera[0] = Camera.main.transform.eulerAngles.x;
                my_save_class.my_save_dates[i].euler_camera[1] = Camera.main.transform.eulerAngles.y;
                my_save_class.my_save_dates[i].euler_camera[2] = Camera.main.transform.eulerAngles.z;

                my_save_class.my_save_dates[i].center_euler = new float[3];
                my_save_class.my_save_dates[i].gb_center_pos = new float[3];

                my_save_class.my_save_dates[i].center_euler[0] = Camera.main.GetComponent<JiMuCamera>().center.transform.eulerAngles.x;
                my_save_class.my_save_dates[i].center_euler[1] = Camera.main.GetComponent<JiMuCamera>().center.transform.eulerAngles.y;
                my_save_class.my_save_dates[i].center_euler[2] = Camera.main.GetComponent<JiMuCamera>().center.transform.eulerAngles.z;
                my_save_class.my_save_dates[i].gb_center_pos[0] = Camera.main.GetComponent<JiMuCamera>().center.transform.position.x;
                my_save_class.my_save_dates[i].gb_center_pos[1] = Camera.main.GetComponent<JiMuCamera>().center.transform.position.y;
                my_save_class.my_save_dates[i].gb_center_pos[2] = Camera.main.GetComponent<JiMuCamera>().center.transform.position.z;


                my_save_class.my_save_dates[i].index_camera_focus = save_index_camera_focus;
                my_save_class.my_save_dates[i].distance_camera_adjuest = save_distance_camera_adjuest;

                my_save_class.my_save_dates[i].index_color_material_texture = ji_mu_com.index_color_material_texture;

                if (ji_mu_com.gb_turn != null)
                {
                    my_save_class.my_save_dates[i].gb_turn_euler[0] = ji_mu_com.gb_turn.transform.eulerAngles.x;
                    my_save_class.my_save_dates[i].gb_turn_euler[1] = ji_mu_com.gb_turn.transform.eulerAngles.y;
                    my_save_class.my_save_dates[i].gb_turn_euler[2] = ji_mu_com.gb_turn.transform.eulerAngles.z;
                    my_save_class.my_save_dates[i].gb_turn_localPosition[0] = ji_mu_com.gb_turn.transform.localPosition.x;
                    my_save_class.my_save_dates[i].gb_turn_localPosition[1] = ji_mu_com.gb_turn.transform.localPosition.y;
                    my_save_class.my_save_dates[i].gb_turn_localPosition[2] = ji_mu_com.gb_turn.transform.localPosition.z;
                }
                
                if (ji_mu_com.gb_wheel != null)
                {
                    my_save_class.my_save_dates[i].wheel_euler[0] = ji_mu_com.gb_wheel.transform.eulerAngles.x;
                    my_save_class.my_save_dates[i].wheel_euler[1] = ji_mu_com.gb_wheel.transform.eulerAngles.y;
                    my_save_class.my_save_dates[i].wheel_euler[2] = ji_mu_com.gb_wheel.transform.eulerAngles.z;
                }
                else
                {
                    // -1 is the marker that LoadSaveDate checks before it applies wheel angles.
                    my_save_class.my_save_dates[i].wheel_euler[0] = -1;
                    my_save_class.my_save_dates[i].wheel_euler[1] = -1;
                    my_save_class.my_save_dates[i].wheel_euler[2] = -1;
                }

                if (ji_mu_com.tf_jimu_for_joint_obj != null)
                {
                    // IndexOf yields -1 when the carried object is no longer in the list, the same
                    // value that is stored when there is no carried object.
                    my_save_class.my_save_dates[i].index_tf_jimu_for_joint_obj = all_objs_for_save.IndexOf(ji_mu_com.tf_jimu_for_joint_obj.gameObject);
                }
                else
                {
                    my_save_class.my_save_dates[i].index_tf_jimu_for_joint_obj = -1;
                }

                //保存当前选择的连接点
                for (int ii = 0; ii < ji_mu_com.my_points.Length; ++ii)
                {
                    if (ji_mu_com.my_points[ii] != null)
                    {
                        my_save_class.my_save_dates[i].content_my_point[ii] = ji_mu_com.my_points[ii].name;
                    }
                    else
                    {
                        my_save_class.my_save_dates[i].content_my_point[ii] = "null";
                    }
                }

                my_save_class.my_save_dates[i].is_join_obj = ji_mu_com.is_join_obj;
                // Each joint's connected body is turned into a list index by a linear search over
                // all blocks.
                FixedJoint[] joints = ji_mu_com.gameObject.GetComponents<FixedJoint>();
                my_save_class.my_save_dates[i].all_joint_obj = new int[0];
                if (joints.Length > 0)
                {
                    my_save_class.my_save_dates[i].all_joint_obj = new int[joints.Length];
                    for (int jj = 0; jj < joints.Length; ++jj)
                    {
                        if (joints[jj].connectedBody != null)
                        {
                            for (int kk = 0; kk < all_objs_for_save.Count; ++kk)
                            {
                                if (joints[jj].connectedBody.gameObject == all_objs_for_save[kk])
                                {
                                    my_save_class.my_save_dates[i].all_joint_obj[jj] = kk;
                                    break;
                                }
                            }

                        }
                        else
                        {
                            my_save_class.my_save_dates[i].all_joint_obj[jj] = -1;
                        }

                    }
                }
            }
        }

        // A new build is appended as slot count+1, while a build loaded from a slot overwrites
        // that slot. For example, with 3 saves a fresh build goes to ji_mu_save_4, and one loaded
        // from slot 2 rewrites ji_mu_save_2.
        if (PlayerPrefs.HasKey("JiMuSaveDateCount"))
        {
            count_save_date = PlayerPrefs.GetInt("JiMuSaveDateCount") + 1;
        }
        else
        {
            count_save_date = 1;
        }
        if (is_load_save_date)
        {
            count_save_date = num_load_save_date;
        }

        // During guidance the data goes to the single guide file, and the slot, the count and the
        // load flags are left unchanged.
        if (!is_guiding)
        {
            // The path is persistentDataPath, a backslash and ji_mu_save_N, where N is the slot
            // number.
            FileStream fs = new FileStream(Application.persistentDataPath + "\\ji_mu_save_" + count_save_date.ToString(), FileMode.OpenOrCreate);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fs, my_save_class);
            fs.Close();

            if (!is_load_save_date)
            {
                // The stored count grows only when a new slot is added.
                PlayerPrefs.SetInt("JiMuSaveDateCount", count_save_date);
            }
            
            // After the first save the build is tied to its slot, so later saves overwrite the
            // same file.
            is_load_save_date = true;
            num_load_save_date = count_save_date;
            // Back to the number of saves, which an overwrite in place leaves as it was.
            count_save_date = PlayerPrefs.GetInt("JiMuSaveDateCount");
        }
        else
        {
            FileStream fs = new FileStream(Application.persistentDataPath + "\\guide", FileMode.OpenOrCreate);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fs, my_save_class);
            fs.Close();
        }
    }

    //用来读取不同的文件，根据不同的编号
    public static void LoadSaveDate(int count)
    {
        // Slot 0 means there is nothing to load.
        if (count == 0)
        {
            return;
        }
        // The current blocks are destroyed and the reset listeners run before the slot is checked,
        // so a refused slot still leaves an empty scene.
        ResetAllJiMu();
        if (PlayerPrefs.HasKey("JiMuSaveDateCount"))
        {
            count_save_date = PlayerPrefs.GetInt("JiMuSaveDateCount");
            // Slots above the stored count are refused; without the key, only guidance may load,
            // and then from the guide file.
            if (count > count_save_date)
            {
                return;
            }
        }
        else
        {
            if (!is_guiding)
            {
                return;
            }
        }

        FileStream fs;
        if (!is_guiding)
        {
            fs = new FileStream(Application.persistentDataPath + "\\ji_mu_save_" + count.ToString(), FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        else
        {
            fs = new FileStream(Application.persistentDataPath + "\\guide", FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        //反序列化
        BinaryFormatter bf = new BinaryFormatter();
        // Restricts the types the stream may name to those SaveDateBinder accepts.
        bf.Binder = new SaveDateBinder();
        // A file that does not hold a MySaveClass yields null here and the next line throws.
        MySaveClass my_save_dates_class;
        using (fs) my_save_dates_class = bf.Deserialize(fs) as MySaveClass;
        SaveDate[] my_save_dates = my_save_dates_class.my_save_dates;
        power_count = my_save_dates_class.power_count;
        //应当把原来的物体都给销毁
        ClearnAllObjs();

        SaveDate save_date = new SaveDate();
        GameObject gb = null;
        JiMuCom ji_mu_com = new JiMuCom();
        FixedJoint[] joints = new FixedJoint[0];
        all_objs_for_save.Clear();
        // The first pass instantiates every block so that the second pass can resolve joints and
        // carried objects to any index, including later ones; null entries are added back as null
        // to keep the indices aligned.
        for (int i = 0; i < my_save_dates.Length; ++i)
        {
            save_date = my_save_dates[i];
            if (save_date == null)
            {
                all_objs_for_save.Add(null);
                continue;
            }

            gb = Instantiate(jimu[save_date.index_in_objs]);
            // A random suffix from 1 to 999 is appended to the clone's name.
            gb.name += UnityEngine.Random.Range(1, 1000).ToString();
            gb.transform.position = new Vector3(save_date.pos[0], save_date.pos[1], save_date.pos[2]);
            gb.transform.eulerAngles = new Vector3(save_date.euler[0], save_date.euler[1], save_date.euler[2]);
            all_objs_for_save.Add(gb);
        }

        for (int i = 0; i < my_save_dates.Length; ++i)
        {
            save_date = my_save_dates[i];

            // index_in_all_obj_for_save equals i for files written by SaveDataLocal.
            if (save_date == null || all_objs_for_save[save_date.index_in_all_obj_for_save] == null)
            {
                continue;
            }

            gb = all_objs_for_save[save_date.index_in_all_obj_for_save];
            ji_mu_com = gb.GetComponent<JiMuCom>();
            ji_mu_com.is_drag_end = true;
            ji_mu_com.is_join_obj = save_date.is_join_obj;
            ji_mu_com.index_in_objs = save_date.index_in_objs;
            ji_mu_com.SetRigidbodySettingFreezeAll();
            ji_mu_com.radius = save_date.radius;
            ji_mu_com.is_power = save_date.is_power;
            ji_mu_com.list_index_for_last_used_point = save_date.list_index_for_last_used_point;

            ji_mu_com.index_color_material_texture = save_date.index_color_material_texture;
            ji_mu_com.SetMaterialColor();

            // If any part is -1 the wheel angles are skipped; SaveDataLocal writes -1 into all
            // three parts only when a block has no wheel.
            if (ji_mu_com.gb_wheel != null && save_date.wheel_euler[0] != -1 && save_date.wheel_euler[1] != -1 && save_date.wheel_euler[2] != -1)
            {
                ji_mu_com.gb_wheel.transform.eulerAngles = new Vector3(save_date.wheel_euler[0], save_date.wheel_euler[1], save_date.wheel_euler[2]);
            }

            if (ji_mu_com.gb_turn != null)
            {
                ji_mu_com.gb_turn.transform.eulerAngles = new Vector3(save_date.gb_turn_euler[0], save_date.gb_turn_euler[1], save_date.gb_turn_euler[2]);
                ji_mu_com.gb_turn.transform.localPosition = new Vector3(save_date.gb_turn_localPosition[0], save_date.gb_turn_localPosition[1], save_date.gb_turn_localPosition[2]);
            }
       
            // The camera is set again for every block, so the last non-null SaveDate decides the
            // final view; its angles are cut to whole degrees the same way block angles are when
            // saved.
            Camera.main.transform.position = new Vector3(save_date.pos_camera[0], save_date.pos_camera[1], save_date.pos_camera[2]);
            Camera.main.transform.eulerAngles = new Vector3(save_date.euler_camera[0] - save_date.euler_camera[0] % 1, save_date.euler_camera[1] - save_date.euler_camera[1] % 1, save_date.euler_camera[2] - save_date.euler_camera[2] % 1);

            Camera.main.GetComponent<JiMuCamera>().center.transform.position = new Vector3(save_date.gb_center_pos[0], save_date.gb_center_pos[1], save_date.gb_center_pos[2]);
            Camera.main.GetComponent<JiMuCamera>().center.transform.eulerAngles = new Vector3(save_date.center_euler[0], save_date.center_euler[1], save_date.center_euler[2]);


            save_index_camera_focus = save_date.index_camera_focus;
            save_distance_camera_adjuest = save_date.distance_camera_adjuest;

            //重置被承载物体
            if (save_date.index_tf_jimu_for_joint_obj != -1)
            {
                ji_mu_com.tf_jimu_for_joint_obj = all_objs_for_save[save_date.index_tf_jimu_for_joint_obj].transform;
            }
            else
            {
                ji_mu_com.tf_jimu_for_joint_obj = null;
            }

            // The layer is looked up by the scene's name, so a layer with that exact name must
            // exist.
            gb.layer = LayerMask.NameToLayer(SceneNames.scene_ji_mu);

            //重新设置连接点
            for (int ii = 0; ii < save_date.content_my_point.Length; ++ii)
            {
                // Slots saved with a name are left as the new instance has them; only the "null"
                // slots are cleared.
                if (save_date.content_my_point[ii] == "null")
                {
                    ji_mu_com.my_points[ii] = null;
                }

            }

            //读取保存时链接的关系
            if (ji_mu_com.is_join_obj && save_date.all_joint_obj.Length > 0)
            {
                for (int jj = 0; jj < save_date.all_joint_obj.Length; ++jj)
                {
                    if (save_date.all_joint_obj[jj] != -1)
                    {
                        // The new joint is found again as the first FixedJoint whose connectedBody
                        // is null. Joints restored here get infinite break force and torque, while
                        // Complete uses fixed_joint_value_for_play.
                        ji_mu_com.gameObject.AddComponent<FixedJoint>();
                        joints = ji_mu_com.gameObject.GetComponents<FixedJoint>();
                        for (int kk = 0; kk < joints.Length; ++kk)
                        {
                            if (joints[kk].connectedBody == null)
                            {
                                joints[kk].connectedBody = all_objs_for_save[save_date.all_joint_obj[jj]].GetComponent<Rigidbody>();
                                joints[kk].breakForce = float.PositiveInfinity;
                                joints[kk].breakTorque = float.PositiveInfinity;
                                break;
                            }
                        }
                    }

                }
            }
        }

        fs.Close();

        // Once all blocks and the saved camera values are in place, JiMuCamera applies them
        // through SetPositionEulerBySavedate.
        if (Camera.main.GetComponent<JiMuCamera>() != null)
        {
            Camera.main.GetComponent<JiMuCamera>().SetPositionEulerBySavedate();
        }
    }

    public static void Complete()
    {
        // Switches to the complete state, welds end points to nearby points, clears the highlight,
        // then saves and notifies listeners.
        game_state = (int)enum_game_state.complete;

        //遍历每一个模块要链接的关节和所有可以链接的关节点

        if (all_end_join.Count > 0 && all_point.Count > 0)
        {
            for (int i = 0; i < all_end_join.Count; ++i)
            {
                if (all_end_join[i] != null && all_end_join[i].parent != null)
                {
                    for (int ii = 0; ii < all_point.Count; ++ii)
                    {
                        if (all_point[ii] != null)
                        {
                            // Squared distance avoids a square root, and the threshold is about
                            // 0.316 units. For example, points 0.3 apart give 0.09 < 0.1 and are
                            // joined, while points 0.35 apart give 0.1225 and are not.
                            if ((all_end_join[i].position - all_point[ii].position).sqrMagnitude < 0.1f)
                            {
                                FixedJoint[] joints = all_end_join[i].parent.gameObject.GetComponents<FixedJoint>();
                                bool flag = false;
                                // Existing joints to the same body are checked so that repeated
                                // Complete calls don't add duplicate joints between the same pair.
                                for (int aa = 0; aa < joints.Length; ++aa)
                                {
                                    if (joints[aa].connectedBody!=null && joints[aa].connectedBody == all_point[ii].parent.GetComponent<Rigidbody>())
                                    {
                                        flag = true;
                                        break;
                                    }
                                }
                                if (!flag)
                                {
                                    all_end_join[i].parent.gameObject.AddComponent<FixedJoint>();
                                    joints = all_end_join[i].parent.gameObject.GetComponents<FixedJoint>();
                                    for (int bb = 0; bb < joints.Length; ++bb)
                                    {
                                        if (joints[bb].connectedBody == null)
                                        {
                                            joints[bb].connectedBody = all_point[ii].parent.GetComponent<Rigidbody>();
                                            joints[bb].breakForce = fixed_joint_value_for_play;
                                            joints[bb].breakTorque = fixed_joint_value_for_play;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //改变颜色
        ObjManager.SetColorNormalAndNewLastClickObj(null);

        // Under guidance the delegate also runs once before the save, after which is_under_guide
        // is cleared.
        if (is_under_guide && completeDelegate != null)
        {
            completeDelegate();
        }

        is_under_guide = false;

        // SaveDataLocal writes either a slot file or the guide file, depending on is_guiding.
        SaveDataLocal();
        if (completeDelegate != null)
        {
            completeDelegate();
        }
    }

    //撤销,销毁最后建立的物体
    public static void Back()
    {
        // Undo removes only the newest list entry, and a null last entry stops the undo.
        if (all_objs_for_save.Count > 0)
        {
            gb_for_back = all_objs_for_save[all_objs_for_save.Count - 1];
            if (gb_for_back == null)
            {
                return;
            }
            ji_mu_com_for_back = gb_for_back.GetComponent<JiMuCom>();
            if (ji_mu_com_for_back != null)
            {
                // JiMuCom.Reset runs before the object leaves the list and is destroyed.
                ji_mu_com_for_back.Reset();
                all_objs_for_save.Remove(gb_for_back);
                GameObject.DestroyObject(gb_for_back);
                if (all_objs_for_save.Count == 0)
                {
                    // Removing the last block also runs ResetAllJiMu and with it the reset
                    // listeners.
                    ResetAllJiMu();
                }
            }
        }
    }

    //删除指定物体
    public static void DeleteObj()
    {
        // Acts on the camera focus index; after the removal, later blocks shift down one index and
        // the focus is cleared to -1.
        if (save_index_camera_focus > -1 && save_index_camera_focus < all_objs_for_save.Count)
        {
            if (all_objs_for_save[save_index_camera_focus] != null && all_objs_for_save[save_index_camera_focus].GetComponent<JiMuCom>() != null)
            {
                gb_delete = all_objs_for_save[save_index_camera_focus];

                gb_delete.GetComponent<JiMuCom>().Reset();
                all_objs_for_save.Remove(gb_delete);
                GameObject.Destroy(gb_delete);
                if (all_objs_for_save.Count == 0)
                {
                    ResetAllJiMu();
                }
                save_index_camera_focus = -1;
            }

        }


    }

    //重新加载场景
    public void LoadGameDirect()
    {
        // Starts a fresh build that is not tied to a slot: objects are destroyed, the Guide
        // preference is set to 0, and the block scene is loaded.
        is_load_save_date = false;
        ClearnAllObjs();
        all_objs_for_save.Clear();
        PlayerPrefs.SetInt("Guide", 0);
		UnityControl.SendShowTableScreen (SceneNames.scene_ji_mu);
        Application.LoadLevel(SceneNames.scene_ji_mu);
    }


    //重新初始化聚木
    public static void ResetAllJiMu()
    {
        ClearnAllObjs();
        all_objs_for_save.Clear();
        if (reset != null)
        {
            reset();
        }
    }

    //点击UI物体的时候触发点击ray和射出摄像机的射线的碰撞事件
    public static bool IsPointerOverUIObject()
    {
        // Raycasts all UI under the mouse. A single hit named "Finger" counts as not over UI, and
        // any other hit or hits count as over UI.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);

        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        if (results.Count == 1)
        {
            if (results[0].gameObject.name == "Finger")
            {
                return false;
            }
            return true;
        }
        return results.Count > 0;
    }

    //检查当前Trans关节点是否是End关节才可以链接
    public static Transform CheckForJoinTransform(Transform tf)
    {
        // Returns the end point whose parent has a joint connected to tf. When several match, the
        // last one in all_end_join wins, and the result is null when none match.
        Transform tf_temp = null;
        for (int i = 0; i < all_end_join.Count; ++i)
        {
            if (all_end_join[i] != null && all_end_join[i].parent != null)
            {
                FixedJoint[] joints = all_end_join[i].parent.transform.GetComponents<FixedJoint>();
                if (joints.Length > 0)
                {
                    for (int ii = 0; ii < joints.Length; ++ii)
                    {
                        if (joints[ii].connectedBody != null && joints[ii].connectedBody.transform == tf)
                        {
                            tf_temp = all_end_join[i].transform;
                        }
                    }
                }
            }
        }
        return tf_temp;
    }

    //修改save_date后
    public void OpenSaveDateList()
    {
        // With no slot items, the block scene loads for a new build. Otherwise the newest slot is
        // opened (a count of 3 loads slot 3) and the state is set to complete before loading.
        if (list_save_date.transform.childCount < 1)
        {
            is_load_save_date = false;
			UnityControl.SendShowTableScreen (SceneNames.scene_ji_mu);
            Application.LoadLevel(SceneNames.scene_ji_mu);
        }
        else
        {
            if (PlayerPrefs.HasKey("JiMuSaveDateCount"))
            {
                count_save_date = PlayerPrefs.GetInt("JiMuSaveDateCount");
                num_load_save_date = count_save_date;
                is_load_save_date = true;
            }
            else
            {
                is_load_save_date = false;
            }

            game_state = (int)enum_game_state.complete;
			UnityControl.SendShowTableScreen (SceneNames.scene_ji_mu);
            Application.LoadLevel(SceneNames.scene_ji_mu);
        }
    }

    //销毁所有的聚木对象
    public static void ClearnAllObjs()
    {
        // Destroys the objects but does not clear the list itself.
        for (int i = 0; i < all_objs_for_save.Count; ++i)
        {
            if (all_objs_for_save[i] != null)
            {
                GameObject.DestroyObject(all_objs_for_save[i]);
            }
        }
    }


    /// <summary>
    /// Drops the static delegate listeners when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        completeDelegate = null;
        reset = null;
    }

    //改变颜色相关

    public static void SetColorNormalAndNewLastClickObj(Transform tf)
    {
        // The previous highlight returns to normal before the new one is made transparent, and a
        // null argument only clears it; both objects need a JiMuCom.
        if (tf_last_clike_obj != null)
        {
            tf_last_clike_obj.GetComponent<JiMuCom>().SetColorNormal();
        }
        if (tf != null)
        {
            //颜色保持状态
            tf_last_clike_obj = tf;
            tf_last_clike_obj.GetComponent<JiMuCom>().SetColorTransparent();
        }

    }

    //删除保存文件
    public static void DeleteSaveDate()
    {
        // Deletes the current slot's file and then renames each later file down by one, so slots
        // stay numbered 1..count without gaps. For example, with 4 saves and slot 2 deleted, file
        // 3 becomes 2, file 4 becomes 3, and the count drops to 3.
        if (File.Exists(Application.persistentDataPath + "\\ji_mu_save_" + num_load_save_date.ToString()))
        {
            File.Delete(Application.persistentDataPath + "\\ji_mu_save_" + num_load_save_date.ToString());
        }
        // Deleting the only save sets the count to 0, destroys the ObjManager object and loads the
        // home scene.
        if (num_load_save_date == 1 && num_load_save_date == count_save_date)
        {
            Destroy(GameObject.Find("ObjManager"));
            PlayerPrefs.SetInt("JiMuSaveDateCount", 0);
			UnityControl.SendShowTableScreen (SceneNames.scene_ji_mu_home);
            Application.LoadLevel(SceneNames.scene_ji_mu_home);
        }
        for (int i = 1; i + num_load_save_date <= count_save_date; ++i)
        {
            if (File.Exists(Application.persistentDataPath + "\\ji_mu_save_" + (num_load_save_date + i).ToString()))
            {
                File.Move(Application.persistentDataPath + "\\ji_mu_save_" + (num_load_save_date + i).ToString(), Application.persistentDataPath + "\\ji_mu_save_" + (num_load_save_date + i - 1).ToString());
            }
        }
        // The count is decremented and clamped at 0 before it is stored.
        PlayerPrefs.SetInt("JiMuSaveDateCount", (count_save_date = count_save_date - 1) < 0 ? 0 : count_save_date);
    }

    public static void PlayAudio(AudioClip clip)
    {
        // Plays on the shared source over the background loop at full scale.
        audio_source.PlayOneShot(clip, 1);
    }

    //删除销毁的物体
    public static void DestroyObj(GameObject gb)
    {
        // Removes the first matching entry; unlike Back and DeleteObj, it neither destroys the
        // object nor runs JiMuCom.Reset.
        if (all_objs_for_save.Contains(gb))
        {
            all_objs_for_save.Remove(gb);
        }
    }

    public void onQuitJiMu()
    {
        // Plays the button sound through AudioManagerScript, destroys this object together with
        // its background audio source, and loads the "start" scene.
        Seltetra.AudioManagerScript.getInstance().playButton();
        Destroy(this.gameObject);
        Application.LoadLevel("start");
    }
}
