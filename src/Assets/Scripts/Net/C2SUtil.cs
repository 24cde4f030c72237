using UnityEngine;
using ixtador;

// Positions between the client's world (x, z on the ground, in metres) and the server's map points
// (x, y in centimetres).
public static class C2SUtil
{
    private const float SCALE = 100f;

    public static Point C2S(Vector3 pos)
    {
        Point p = new Point();
        p.x = Mathf.RoundToInt(pos.x * SCALE);
        p.y = Mathf.RoundToInt(pos.z * SCALE);
        return p;
    }

    // The height is found by the caller (the ground under the point).
    public static Vector3 S2C(Point p)
    {
        return new Vector3(p.x / SCALE, 0f, p.y / SCALE);
    }
}
