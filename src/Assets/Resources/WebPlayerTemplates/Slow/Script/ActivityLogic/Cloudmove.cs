using UnityEngine;

public class CloudMove : MonoBehaviour
{
	public float SpeedX;
	public float MinX;
	public float MaxX;
	// Use this for initialization
    void Start()
    {
		
	}



	// Update is called once per frame
    void Update()
    {
		Vector3 temp = transform.localPosition;
		temp.x += SpeedX * Time.deltaTime;
		// Leaving either bound wraps to the opposite one, so the cloud loops across.
		if (temp.x < MinX)
		{
			temp.x = MaxX;
		}
		if (temp.x > MaxX)
		{
			temp.x = MinX;
		}
		transform.localPosition = temp;
	}

}
