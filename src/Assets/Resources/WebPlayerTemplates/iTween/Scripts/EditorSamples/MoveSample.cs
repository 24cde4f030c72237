using UnityEngine;

//MoveSample shows usage of the MoveBy method.
//Move method moves game GameObjects in a variety
//of new ways. Move the GameObject along the x-axis over
//time.
public class MoveSample : MonoBehaviour {
	void Start()
    {
		// Moves 2 units along x and back, repeating after a 0.1 s delay.
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
	}
}
