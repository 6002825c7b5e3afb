/*
 * A MonoBehaviour whose Start and Update callbacks run no code each frame.
 */
using UnityEngine;

public class engine : MonoBehaviour {
	
	void Start () {
	
	}
	

	void Update () {
	
	}



}
