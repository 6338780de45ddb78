/*
 * Hides this object's MeshRenderer on Awake; the object stays active.
 */
using UnityEngine;

public class DisableOnStart : MonoBehaviour {

	
	void Awake () 
	{
		gameObject.GetComponent<MeshRenderer>().enabled = false;		
	}	
}
