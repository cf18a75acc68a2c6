/*
 * Keeps its object alive across scene loads and does nothing else.
 */
using UnityEngine;

public class PreLoad : MonoBehaviour 
{
	void Start () 
	{
		GameObject.DontDestroyOnLoad(this);
	}
	
	void Update () 
	{
	}
}
