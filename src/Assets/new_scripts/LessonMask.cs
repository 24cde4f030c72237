/*
 * Covers the whole screen with one mesh that leaves a rectangular hole, and gives the same
 * geometry to a MeshCollider. The area outside the rect is drawn with m_mat and can be hit, while
 * the hole stays open. While the component lives it sets UIManager.instance.m_touchRadius to 0.5
 * and restores the earlier value in OnDestroy. Both meshes stay empty until SetRect is called.
 */
using UnityEngine;

public class LessonMask : MonoBehaviour 
{
    public Material m_mat;

    private Mesh m_mesh;
    private Mesh m_coliMesh;
    private Rect m_rect;
    private float m_touchRadiusOld;

    private void Awake() 
    {
        m_mesh = new Mesh();
        m_coliMesh = new Mesh();
        MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
        mr.material = m_mat;
        MeshCollider mc = gameObject.AddComponent<MeshCollider>();
        MeshFilter mf = gameObject.AddComponent<MeshFilter>();
        mf.mesh = m_mesh;
        UIPanel panel = gameObject.AddComponent<UIPanel>();

        // The saved value is what OnDestroy writes back, so the previous radius returns when the
        // mask is destroyed.
        m_touchRadiusOld = UIManager.instance.m_touchRadius;
        UIManager.instance.m_touchRadius = 0.5f;
    }

	// Use this for initialization
	private void Start () 
    {
	
	}
	
	// Update is called once per frame
	private void Update () 
    {
	
	}

    private void OnDestroy()
    {
        UIManager.instance.m_touchRadius = m_touchRadiusOld;
    }

    public void SetRect(Rect rc)
    {
        Rect r;
        r = new Rect();

        // The screen is taken as centred on the origin, so rc must use the same centred
        // coordinates. For example, a half size of (480, 320) gives r from -480 to 480 and -320 to
        // 320.
        float r1 = MWGUIManagerMobile.ScreenHalfSize.x;
        float r2 = MWGUIManagerMobile.ScreenHalfSize.y;
        r.xMin = -r1;
        r.xMax = r1;
        r.yMin = -r2;
        r.yMax = r2;
        
        //12 points
        Vector3[] pos = new Vector3[12];
        // Vertices 0 to 3 bound the strip from the screen top down to rc.yMax, 4 to 7 sit on the
        // screen bottom edge, and 8 to 11 are the hole's corners. The index array builds four
        // quads: top, left, below the hole and right. Together they tile the screen minus rc.
        pos[0].Set(r.xMin,  r.yMax, 0);
        pos[1].Set(r.xMax,  r.yMax, 0);
        pos[2].Set(r.xMin,  rc.yMax,  0);
        pos[3].Set(r.xMax,  rc.yMax,  0);
        pos[4].Set(r.xMin,  r.yMin, 0);
        pos[5].Set(rc.xMin, r.yMin, 0);
        pos[6].Set(rc.xMax, r.yMin, 0);
        pos[7].Set(r.xMax,  r.yMin, 0);
        pos[8].Set(rc.xMin, rc.yMin,  0);
        pos[9].Set(rc.xMax, rc.yMin,  0);
        pos[10].Set(rc.xMin, rc.yMax, 0);
        pos[11].Set(rc.xMax, rc.yMax, 0);

        //4 squares
        int[] tri =   {0, 1, 2, 2, 1, 3, 
                        2, 10, 4, 4, 10, 5, 
                        8, 9, 5, 5, 9, 6, 
                        11, 3, 6, 6, 3, 7};


        // The collider is off while its mesh is assigned and refilled, and is turned back on
        // after. Vertices are set before triangles because Unity rejects triangle indices beyond
        // the current vertex count.
        MeshCollider mc = GetComponent<MeshCollider>();
        mc.enabled = false;
        mc.sharedMesh = m_coliMesh;
        m_coliMesh.vertices = pos;
        m_coliMesh.triangles = tri;
        m_coliMesh.RecalculateBounds();
        mc.enabled = true;
        m_mesh.vertices = pos;
        m_mesh.triangles = tri;
        m_mesh.RecalculateBounds();
    }

}
