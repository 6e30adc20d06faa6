/*
 * Tints this mesh's second material with the root's RacerColor.
 */
using UnityEngine;

public class CarBodyColor : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        GetComponent<MeshRenderer>().materials[1].color = transform.root.GetComponent<RacerColor>().colorIdentity;
	}
	

}
