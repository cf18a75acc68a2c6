/*
 * Applies sortOrder to this object's TextMesh renderer on start and whenever onDraw runs.
 */
using UnityEngine;

public class SortOrder : MonoBehaviour {
	public int sortOrder;
	// Use this for initialization
	void Start () {
		onDraw();
	}
	
	public void onDraw(){
		GetComponent<TextMesh>().GetComponent<Renderer>().sortingOrder = sortOrder;
	}
}
