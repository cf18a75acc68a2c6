/*
 * Runs the home screen with two doors. Start either registers this object for back-key messages,
 * when Paper.Exchange.swfName is 0, or moves its panels out of view. onGoIn locks the screen and
 * swings the doors open, then Update fades a white sprite in and back out. At full white it hides
 * the panels and sends onShowSelect to the parent, and at zero it unlocks the screen. comeBack
 * restores the closed layout and takes back key input.
 */
using UnityEngine;
using DG.Tweening;

public class InstantiateHome : MonoBehaviour
{
    public GameObject panel_door;
    public GameObject panel_bg;
    public GameObject door1;
    public GameObject door2;
    public GameObject role1;
    public GameObject white;
    public GameObject[] p;
    public tk2dCamera camera;
    private bool isFlash=false;
    private float flashTime;
    /// <summary>
    /// Per-frame alpha step; Update negates it at full white, so comeBack must set it back to the
    /// positive value.
    /// </summary>
    private float flashTimeAdd=0.04f;
    private float savePosY;
	// Use this for initialization
	void Start () {
        UIAlignment();
        if (Paper.Exchange.swfName==0)
        {
            setCurrentGO();
        }else
        {
            hide();
        }
	}

    void UIAlignment()
    {
        // Landscape (width ≥ height) multiplies the field of view, panel_door's Y and p[5]'s Y by
        // the same factor, so p needs at least six entries; the scaled Y is saved for comeBack.
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)//camera is horizontal
        {
            camera.CameraSettings.fieldOfView = 45f*UIadaptation.getOnly();
            camera.transform.localPosition += new Vector3(0, 0, 0);
            savePosY = panel_door.transform.localPosition.y*UIadaptation.getOnly();
            panel_door.transform.localPosition = new Vector3(0, savePosY, 0);
            p[5].transform.localPosition = new Vector3(p[5].transform.localPosition.x, p[5].transform.localPosition.y * UIadaptation.getOnly(), 0);
        }else
        {
            savePosY = panel_door.transform.localPosition.y;
        }
    }


    void setCurrentGO()
    {
        keyMonitor.getInstance().CurrentReceiver = gameObject;
    }

    void onKeyCode(KeyCode kc)
    {
        if (kc == KeyCode.Escape || kc == KeyCode.A)
        {
            onMenu();
        }
    }

    void onMenu()
    {
        Seltetra.AudioManagerScript.getInstance().playButton();
        // Resetting swfName to 0 makes the next Start of this screen take the setCurrentGO path
        // instead of hide.
        Paper.Exchange.swfName = 0;
        GameObject.Destroy(GameObject.FindGameObjectWithTag("audio_paper"));
        StopAllCoroutines();

        Application.LoadLevel("start");
    }

    // Update is called once per frame
    void Update ()
    {
        if(isFlash)
        {
            // With a step of 0.04 the alpha climbs from 0 to 1 in roughly 25 frames, then falls
            // back over about as many.
            flashTime += flashTimeAdd;
            white.GetComponent<tk2dSprite>().color=new Color(1,1,1,flashTime);
            if(flashTime>=1)
            {
                // Flipping the step here means this block runs only on the peak frame, because the
                // next frame drops flashTime below 1.
                flashTimeAdd = -flashTimeAdd;
                panel_door.transform.localPosition = new Vector3(0,20,0);
                panel_bg.transform.localPosition = new Vector3(0,20,0);
                white.transform.position=new Vector3(0,0,0);
                transform.parent.SendMessage("onShowSelect");
            }
            if(flashTime<=0)
            {
                isFlash=false;
                flashTime=0;
                LockScreen.getInstance().unlockAll();
            }
        }
	}
    void comeBack()
    {
        panel_door.transform.localPosition = new Vector3(0, savePosY, 0);
        panel_bg.transform.localPosition = new Vector3(0, 0, 0);
        white.transform.position = new Vector3(0, 0, 0);
        door1.transform.localEulerAngles = new Vector3(0,0,0);
        door2.transform.localEulerAngles = new Vector3(0,0,0);
        isFlash = false;
        flashTime = 0;
        flashTimeAdd=0.04f;
        setCurrentGO();
    }

    void hide()
    {
        panel_door.transform.localPosition = new Vector3(0,20,0);
        panel_bg.transform.localPosition = new Vector3(0,20,0);
        white.transform.position = new Vector3(0, 0, 0);
    }
    void onGoIn()
    {
        GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_SELECT_AGE.ToString());
        Paper.AudioManagerScript.getInstance().playButton();
        LockScreen.getInstance().lockAll();
        door1.transform.DOLocalRotate(new Vector3(0, 75, 0), 0.5f).SetEase(Ease.OutQuad);
        // isFlash turns on only when the second door's 0.5-second tween ends; both doors turn at
        // the same time.
        door2.transform.DOLocalRotate(new Vector3(0, -75, 0), 0.5f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            isFlash = true;
        });
    }
    void onCompleteRole(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c)
    {
        // Unhooking before playing normal keeps this handler from firing again when normal ends,
        // so each onRole call gives one smile.
        role1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted=null;
        role1.GetComponent<tk2dSpriteAnimator>().Play("normal");
    }
    void onRole()
    {
        Paper.AudioManagerScript.getInstance().playRoleSmile();
        role1.GetComponent<tk2dSpriteAnimator>().Play("smile");
        role1.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = this.onCompleteRole;
    }
}
