using UnityEngine;

public class ItselfMask : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Keeps this component alive across scene loads.
        DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
