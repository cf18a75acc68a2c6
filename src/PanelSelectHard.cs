/*
 * Start compares a folder name taken from the persistent data path with this object's button-down
 * sprite name. When they differ, it moves the ca camera, gives it a black background and removes
 * timer2. fishComplete chains the fish animations an1, an2 and an3, and colorGameCheck records
 * each role's Y only at one exact X position.
 */
using UnityEngine;
using DG.Tweening;
public class PanelSelectHard : MonoBehaviour
{
    public GameObject qiPaoInstantiate;
    public GameObject panel_selectColor;
    public GameObject wave;
    public GameObject buttonSim;
    public GameObject buttonTrad;
    public GameObject role1;
    public GameObject role2;
    public GameObject woniu;
    public GameObject fish;
    public GameObject fishContain;
    public GameObject rock1;
    public GameObject rock2;
    public GameObject timer;
    public GameObject timer2;
    public GameObject ca;
    private float saveRole1PosY = -0.25f;
    private float saveRole2PosY = -0.62f;

    private int button;
    private bool isDone;

    void Start()
    {
        UIAlignment();
        init();
    }
    void init()
    {
        string s = Application.persistentDataPath;

        // Takes the second-to-last path segment: for /a/b/files, i points at the last slash, j at
        // the one before it, and ss is b.
        int i = s.LastIndexOf('/');
        int j = s.LastIndexOf('/',i - 1,i );

        string ss = s.Substring(j + 1,i-j-1);

        string do_8 = GetComponent<tk2dButton>().buttonDownSprite;

        if (!ss.Equals(do_8))
        {
            overSim();
        }
    }
    void overSim()
    {
        ca.transform.position = new Vector3(0,10,-10);
        ca.GetComponent<tk2dCamera>().GetComponent<Camera>().backgroundColor = Color.black; 

        Destroy(timer2);
    }
    void overTrad()
    {
        Destroy(ca);
    }

    void Update()
    {   
    }

    void setCurrentGO()
    {
        keyMonitor.getInstance().CurrentReceiver = gameObject;
    }
    void onKeyCode(KeyCode kc)
    {
        if (kc == KeyCode.Escape)
        {
        }
    }

    void UIAlignment()
    {
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)//camera is horizontal
        {
        }
        else
        {  
        }
    }

    void fishComplete(tk2dSpriteAnimator a1, tk2dSpriteAnimationClip a2)
    {
        if (a2.name.Equals("an2"))
        {
            fish.GetComponent<tk2dSpriteAnimator>().Play("an3");
            // Only after an2 ends does the fish become clickable and fishContain's tweens play.
            fish.GetComponent<tk2dButton>().enabled = true;
            fishContain.transform.DOPlay();
        }
        else if (a2.name.Equals("an1"))
        {
            // After an1, a 0.5-second Z-scale tween runs before an2 plays, and the handler is
            // registered again so the end of an2 also arrives here.
            fish.transform.DOScaleZ(1,0.5f).OnComplete(()=>{
                fish.GetComponent<tk2dSpriteAnimator>().Play("an2");
                fish.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = this.fishComplete;
            });
        }
    }

    void colorGameCheck()
    {
        Vector3 v1 = role1.transform.localPosition;
        // Exact float comparison: the Y is saved only when X equals -3.18 exactly; otherwise the
        // earlier value stays.
        if (v1.x.Equals(-3.18f))
        {
            saveRole1PosY = role1.transform.localPosition.y;
        }
        else
        {
        }


        Vector3 v2 = role2.transform.localPosition;
        if (v2.x.Equals(3.17f))
        {
            saveRole2PosY = role2.transform.localPosition.y;
        }
        else
        {
        }
    }



}
