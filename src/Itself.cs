using UnityEngine;

public class Itself : MonoBehaviour {

	private void Start () {
		// Keeps this component alive across scene loads.
		DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
