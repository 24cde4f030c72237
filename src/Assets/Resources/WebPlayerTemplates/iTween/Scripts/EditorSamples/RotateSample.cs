using UnityEngine;

//RotateSample shows usage of the RotateBy method.
//RotateBy method rotates game GameObjects in a variety
//of new ways. Rotate the GameObject by quarter circles
//on the x-axis. Make this motion slow, backing up before
//beginning each time. Also add a slight delay to the
//beginning of the motion.
public class RotateSample : MonoBehaviour {
	void Start()
    {
		// RotateBy takes fractions of a full turn, so .25 is a quarter circle. pingPong turns it
		// back and forth.
		iTween.RotateBy(this.gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
}
