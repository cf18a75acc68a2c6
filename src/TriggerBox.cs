/*
 * Tracks which blocks touch its parent block. The trigger box copies the parent's position every
 * frame, and it adds or removes the parent of each touching collider in the parent JiMuCom's
 * list_other_ji_mu.
 */
using UnityEngine;

public class TriggerBox : MonoBehaviour {
	private JiMuCom com_parent;
	private GameObject gb_parent;

	void Awake(){
		this.gameObject.layer = LayerMask.NameToLayer("TriggerBox");
		com_parent = transform.parent.GetComponent<JiMuCom>();
		gb_parent = transform.parent.gameObject;
	}

	void LateUpdate(){
		transform.position = transform.parent.position;
	}

	void OnTriggerEnter(Collider other){
		com_parent.list_other_ji_mu.Add(other.transform.parent);
	}

	void OnTriggerExit(Collider other){
		com_parent.list_other_ji_mu.Remove(other.transform.parent);
	}
}
