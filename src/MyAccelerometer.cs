/*
 * Turns device tilt into answer choices. A state machine in Update reads Input.acceleration on
 * Android, or keys on other platforms, and broadcasts "coutdown" and "result" through Messenger.
 * Incoming Messenger events switch checking on or off and move the machine into its answer states,
 * so the flow depends on messages such as start and changePlayerDone arriving in order.
 */
using UnityEngine;

public class MyAccelerometer : MonoBehaviour
{
    private bool isPhone;

    private bool isPause = true;

    /// <summary>
    /// While false, Update does no input checks; pause, stop, timeOut and gameOver clear it, and
    /// start, resume and changePlayerDone set it.
    /// </summary>
    private bool isCheck = true;

    /// <summary>
    /// Starts in READY with checking on, so the first qualifying y tilt or U press broadcasts
    /// coutdown and parks the machine in IDLE until start arrives.
    /// </summary>
    private PHONE_STATE phoneState = PHONE_STATE.READY;

    private enum PHONE_STATE
    {
        IDLE, READY, ANSWER_RESULT, ANSWER_RESET
    }
	
    private void Start()
    {
        Messenger.AddListener("start", start);
        Messenger.AddListener("pause", pause);
        Messenger.AddListener("stop", stop);
        Messenger.AddListener("resume", resume);
        Messenger.AddListener("timeOut", timeOut);

        // Changing player reuses pause, so input stops until changePlayerDone.
        Messenger.AddListener("changePlayer", pause);
        Messenger.AddListener("changePlayerDone", changePlayerDone);

        Messenger.AddListener<object[]>("gameOver", gameOver);

        if (Application.platform == RuntimePlatform.Android)
        {
            isPhone = true;
        }
        else
        {
            isPhone = false;
        }
    }
	
    private void Update()
    {
        if (isCheck)
        {
            if (isPhone)
            {
                switchState();
            }
            else
            {
                switchStateDebug();
            }
        }
    }

    private void switchState()
    {
        switch (phoneState)
        {
            case PHONE_STATE.IDLE:
                break;
            case PHONE_STATE.READY:
                // Triggers at a y reading of -0.9 or lower; -0.95 passes, -0.85 does not.
                if (Input.acceleration.y <= -0.9f)
                {
                    Messenger.Broadcast("coutdown");
                    phoneState = PHONE_STATE.IDLE;
                }
            break;
            case PHONE_STATE.ANSWER_RESULT:
                        
                // A z reading at or beyond 0.8 either way picks an answer: 0.8 or more sends 1,
                // -0.8 or less sends 2, and readings in between send nothing.
                if (Input.acceleration.z >= 0.8f)
                {
                    Messenger.Broadcast<int>("result",1);
                        Act.AudioManagerScript.getInstance().playNext();
                        // Moving to ANSWER_RESET stops the same held tilt from answering again on
                        // later frames.
                        phoneState = PHONE_STATE.ANSWER_RESET;	
                }
                else if (Input.acceleration.z <= -0.8f)
                {
                    Messenger.Broadcast<int>("result", 2);
                        Act.AudioManagerScript.getInstance().playNext();
                        phoneState = PHONE_STATE.ANSWER_RESET;	
                }
            break;
            case PHONE_STATE.ANSWER_RESET:
                // The device must return to y at or below -0.9 before another answer is accepted.
                if (Input.acceleration.y <= -0.9f)
                {
                    phoneState = PHONE_STATE.ANSWER_RESULT;
                }
            break;
            default:
            break;
        }
    }

    private void switchStateDebug()
    {
        switch (phoneState)
        {
            case PHONE_STATE.IDLE:
                break;
            case PHONE_STATE.READY:
                if (Input.GetKeyDown(KeyCode.U))
                {
                    Messenger.Broadcast("coutdown");
                    phoneState = PHONE_STATE.IDLE;
                }
                break;
            case PHONE_STATE.ANSWER_RESULT:
                if (Input.GetKeyDown(KeyCode.D))
                {
                    Messenger.Broadcast<int>("result", 1);
                    Act.AudioManagerScript.getInstance().playNext();
                    phoneState = PHONE_STATE.ANSWER_RESET;
                }
                else if (Input.GetKeyDown(KeyCode.U))
                {
                    Messenger.Broadcast<int>("result", 2);
                    Act.AudioManagerScript.getInstance().playNext();
                    phoneState = PHONE_STATE.ANSWER_RESET;
                }
            break;
            case PHONE_STATE.ANSWER_RESET:
                // GetKeyDown is true only on the frame of the press, and each Update handles one
                // state, so a single U press here does not also answer 2.
                if (Input.GetKeyDown(KeyCode.U))
                {
                    phoneState = PHONE_STATE.ANSWER_RESULT;
                }
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Messenger start事件
    /// </summary>
    public void start()
    {
        isCheck = true;
        phoneState = PHONE_STATE.ANSWER_RESULT;
    }

    /// <summary>
    /// Messenger 换人结束事件
    /// </summary>
    public void changePlayerDone() 
    {
        isCheck = true;
        // Resuming in ANSWER_RESET makes the new player return to the y position before the first
        // answer counts, unlike start, which accepts an answer at once.
        phoneState = PHONE_STATE.ANSWER_RESET;
    }

    /// <summary>
    /// Messenger pause事件
    /// </summary>
    public void pause()
    {
        isCheck = false;
    }

    /// <summary>
    /// Messenger stop事件
    /// </summary>
    public void stop() 
    {
        isCheck = false;
    }
    
    public void resume()
    {
        isCheck = true;
    }

    public void timeOut()
    {
        isCheck = false;
    }

    public void gameOver(object[] args) 
    {
        stop();
    }
}
