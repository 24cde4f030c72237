/*
 * Each frame, the renderer's main texture offset is advanced by SpeedX and SpeedY times the frame
 * time, so the texture scrolls at those rates per second.
 */
using UnityEngine;


public class textureMove : MonoBehaviour {

	public float SpeedY;
	public float SpeedX;
	// Update is called once per frame
	void Update () {
		Vector2 offset = renderer.material.mainTextureOffset;
		offset.y += Time.deltaTime *  SpeedY;
		offset.x += Time.deltaTime * SpeedX;

		renderer.material.SetTextureOffset("_MainTex", offset);

	}
}
