/*
 * Empty Unity component; its Start and Update do nothing.
 */
using UnityEngine;
using static SD;
using ixtador;

public class PlayerPropertyTown : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
