/*
 * Stays across scenes and, while the screen is not locked, forwards either Escape or A to
 * keyMonitor as Escape.
 */
using UnityEngine;

public class ItselfKeyMonitor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this);
	}

	void Update () {
        if (!LockScreen.getInstance().isLocking())
        {
		  if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.A))
		  {
			keyMonitor.getInstance().receiverKeyCode(KeyCode.Escape);
		  }
        }
	}
}
