/*
 * Component with an empty Start method, so it does nothing at run time.
 */
using UnityEngine;

public class Plus : MonoBehaviour {

	void Start () {
	
	}
}
