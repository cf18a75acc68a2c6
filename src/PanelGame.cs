/*
 * Plays one movie clip as numbered steps "action1", "action2" and so on, moved with previous and
 * next buttons. Start aligns the layout, takes back-key input, shifts the clip by swfName and
 * starts audio. Stepping and the menu button do nothing until onLoadDone counts the steps and sets
 * isLoadDone. Reaching the last step changes the next-button sprite and sends a finish statistic
 * once. onWin shows a celebration object that fades out and destroys itself.
 */
using UnityEngine;
using GAF.Core;
using DG.Tweening;
using System.Collections.Generic;

public class PanelGame : MonoBehaviour
{
    public GameObject bg;
    public GameObject bgIner;
    public GameObject buttonNext;
    public GameObject buttonPre;
    public GameObject winInstantiate;
    private GameObject win;
    public GAFMovieClip movieClip;

    private List<string> actionList = new List<string>();

    /// <summary>
    /// Current step; 0 before any step is chosen, and the buttons keep it within 1..maxActionCount
    /// once moved.
    /// </summary>
    private int currentAction = 0;

    private bool isWin = false;
    private bool isLoadDone = false;

    private string streamingAssetsPath;
    private string persistentDataPath;

    private int temp=0;

    private int maxActionFrame = 0;
    private int maxActionCount =0;

    /// <summary>
    /// Guards onTongji so the finish statistic is sent once per panel instance.
    /// </summary>
    private bool isTongji = false;

	// Use this for initialization
	void Start ()
    {
        UIAlignment();
        setCurrentGO();
        init();
        Seltetra.AudioManagerScript.getInstance().setBGVolume(0.1f);
        Paper.AudioManagerScript.getInstance().playEffect(2);
        GameObject.FindGameObjectWithTag("Android").GetComponent<AndroidUnityInteraction>().UTAshowTableScreen(Paper.TableScreenEnum.PAPER_GAME.ToString());
	}
	
	// Update is called once per frame
    void Update()
    {

    }

    void UIAlignment()
    {
        if (UIadaptation.getXY().x >= UIadaptation.getXY().y)//camera is horizontal
        {
            // Landscape scales bgIner's Y and both clip axes by UIadaptation.getOnly(); portrait
            // scales only bgIner's X.
            bgIner.transform.localScale = new Vector3(gameObject.transform.localScale.x, UIadaptation.getOnly() * gameObject.transform.localScale.y,1);
            movieClip.gameObject.transform.localScale = new Vector3(UIadaptation.getOnly() * movieClip.gameObject.transform.localScale.x, UIadaptation.getOnly() * movieClip.gameObject.transform.localScale.y, 1); 
        }
        else
        {
            bgIner.transform.localScale = new Vector3(UIadaptation.getOnly() * gameObject.transform.localScale.x, gameObject.transform.localScale.y, 1); 
        }
    }

    void setCurrentGO()
    {
        keyMonitor.getInstance().CurrentReceiver = gameObject;
    }

    void onKeyCode(KeyCode kc)
    {
        if (kc == KeyCode.Escape)
        {
            onButtonMenu();
        }
    }

    void onLoadDone()
    {
        setEvent();
        setButton();
        isLoadDone=true;
    }

    void init()
    {
        addMovieClip();
    }
    void setEvent()
    {
        // Probes action1, action2 and so on until sequenceNameToIndex returns -1; maxActionCount
        // ends as the last found sequence's index plus one, and stays 0 if action1 is absent.
        int k = 1;
        while (true)
        {
            string actionName = "action" + k.ToString();
            int index = (int)movieClip.sequenceNameToIndex(actionName);
            if (index == -1)
                break;
            maxActionCount = index + 1;
            k++;
        }
    }
    void addMovieClip()
    {
        // Position shifts by clip: 101 up 1, 102–199 and 208 up 0.3, 203 right 0.6 and up 0.7; any
        // other value leaves the clip in place.
        if (Paper.Exchange.swfName == 101)
        {
            movieClip.gameObject.transform.localPosition += new Vector3(0, 1, 0);
        }else if(Paper.Exchange.swfName >= 102 && Paper.Exchange.swfName <= 199)
        {
            movieClip.gameObject.transform.localPosition += new Vector3(0, 0.3f, 0);
        }
        else if (Paper.Exchange.swfName == 208)
        {
            movieClip.gameObject.transform.localPosition += new Vector3(0, 0.3f, 0);
        }
        else if (Paper.Exchange.swfName == 203)
        {
            movieClip.gameObject.transform.localPosition += new Vector3(0.6f, 0.7f, 0);
        }
    }

    void setButton()
    {
        // Pre shows its alternate sprite at step 0 or 1, where onButtonPre refuses to move.
        if(currentAction<=1)
        {
            buttonPre.GetComponent<tk2dSprite>().SetSprite("11");
        }
        else
        {
            buttonPre.GetComponent<tk2dSprite>().SetSprite("04");
        }
        // At or past the last step the next sprite changes and the finish statistic fires.
        if (currentAction >= maxActionCount)
        {
            buttonNext.GetComponent<tk2dSprite>().SetSprite("09");
            onTongji();
        }else
        {
            buttonNext.GetComponent<tk2dSprite>().SetSprite("05");
        }
    }

    void onTongji()
    {
        if(!isTongji)
        {
            isTongji = true;
           int a= Paper.Exchange.swfName;
           // Maps swfName to an age group and clip number, e.g. 105 sends age2_5_p5 and 203 sends
           // age6_12_p3; 200 and values from 400 up send nothing.
           if (a <= 199)
           {
               a-=100;
               UnityControl.Statistics("finish_paper", "age2_5_p" + a);
           }
           else if (a >= 201 && a <= 299)
           {
               a-=200;
               UnityControl.Statistics("finish_paper", "age6_12_p" + a);
           }
           else if (a >= 301 && a <= 399)
           {
               a -= 300;
               UnityControl.Statistics("finish_paper", "age13_18_p" + a);
           }
        }
    }

    void unload()
    {
        movieClip.stop();
        movieClip.clear(true);
        // The clip is stopped and cleared before unused assets are released and the home scene
        // loads.
        Resources.UnloadUnusedAssets();
    }
    void onButtonPre()
    {
        Paper.AudioManagerScript.getInstance().playButton();
        // The click sound plays even when the press is ignored because loading has not finished.
        if(!isLoadDone)
        {
            return;
        }
        if (currentAction <= 1)
        {
            return;
        }

        // Example: from step 3 this selects sequence action2 and refreshes both button sprites.
        currentAction--;
        string str = "action" + currentAction;
        movieClip.setSequence(str, true);
        setButton();
    }

    void onButtonNext()
    {
        Paper.AudioManagerScript.getInstance().playButton();
        if (!isLoadDone)
        {
            return;
        }
        if (currentAction >= maxActionCount)
        {
            return;
        }
        // From the initial 0, the first press selects action1.
        currentAction++;
        string str = "action" + currentAction;
        movieClip.setSequence(str, true);
        setButton();
    }
    void onButtonMenu()
    {
        Paper.AudioManagerScript.getInstance().playButton();
        if (!isLoadDone)
        {
            return;
        }
        unload();
        Application.LoadLevel("Paper_home");
    }

    void onWin()
    {
        if (!isWin)
        {
            Paper.AudioManagerScript.getInstance().playWin();
            isWin = true;
            win = Instantiate(winInstantiate) as GameObject;
            win.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main;
            win.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels =new Vector2(160,170);
            // The light child spins a full turn every 3 seconds and loops without end (-1).
            win.transform.FindChild("light").transform.DORotate(new Vector3(0,0,360),3,RotateMode.FastBeyond360).SetLoops(-1);
            win.GetComponent<tk2dSpriteAnimator>().Play();
            // When the first animation ends, an2 plays and child p is shown. After a 1-second
            // delay, a 2-second Z-scale tween acts as a timer whose updates fade win and its three
            // children from opaque to transparent.
            win.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = (k, t) =>
            {
                float time=0;
                win.GetComponent<tk2dSpriteAnimator>().Play("an2");
                GameObject go1 = win.transform.FindChild("p").gameObject;
                GameObject go2= win.transform.FindChild("s").gameObject;
                GameObject go3 = win.transform.FindChild("light").gameObject;
                go1.SetActive(true);
                win.transform.DOScaleZ(1, 2).SetDelay(1).OnUpdate(() => 
                {
                    time += Time.deltaTime;
                   // time/2 maps the 2-second tween to alpha 1→0; at time = 1 every sprite is half
                   // transparent.
                   Color c= Color.Lerp(Color.white,new Color(1,1,1,0),time/2);
                    win.GetComponent<tk2dSprite>().color = c;
                    go1.GetComponent<tk2dSprite>().color = c;
                    go2.GetComponent<tk2dSprite>().color = c;
                    go3.GetComponent<tk2dSprite>().color = c;
                }).OnComplete(() =>
                {
                    if(win!=null)
                    {
                        Destroy(win);
                    }
                });
            };
        }
    }
}
