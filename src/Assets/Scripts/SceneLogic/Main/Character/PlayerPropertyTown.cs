using UnityEngine;
using SD;
using ixtador;

public class PlayerPropertyTown : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
