/*
 * Holds a pair of float values k and b, set by the constructor.
 */
using UnityEngine;

public class BUFF_KB_DATA
{
	public float k;
	public float b;

	public BUFF_KB_DATA(float k1,float b1)
	{
		k = k1;
		b = b1;
	}
}
