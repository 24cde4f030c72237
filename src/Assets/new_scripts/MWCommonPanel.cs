/*
 * Builds a colored rectangle mesh with its origin at the top left, extending m_size to the right
 * and downward. The mesh is an inner fill with four corner colors surrounded by a frame one unit
 * thick with its own four corner colors. In edit mode and play mode alike, Update compares every
 * public field with a stored copy and rebuilds only when one differs. ForceUpdateMesh syncs the
 * copies and rebuilds at once. Awake calls it after giving the filter a new Mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("M/GUI/MWCommonPanel")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class MWCommonPanel : MonoBehaviour 
{
		public Color m_innerColorLT; 
		public Color m_innerColorRT; 
		public Color m_innerColorLB; 
		public Color m_innerColorRB; 

		public Color m_frameColorLT; 
		public Color m_frameColorRT; 
		public Color m_frameColorLB; 
		public Color m_frameColorRB;

		public Vector2 m_size;

		private Vector2 m_oldSize;

		private Color m_oldInnerColorLT;
		private Color m_oldInnerColorRT;
		private Color m_oldInnerColorLB;
		private Color m_oldInnerColorRB;

		private Color m_oldFrameColorLT;
		private Color m_oldFrameColorRT;
		private Color m_oldFrameColorLB;
		private Color m_oldFrameColorRB;

		private bool m_dirty;

		private MeshFilter m_meshFilter;

		private void Awake()
		{
			m_meshFilter = GetComponent<MeshFilter>();
			// A new Mesh per instance means rebuilding this panel never writes into a mesh asset
			// shared with other objects.
			m_meshFilter.sharedMesh = new Mesh();
			ForceUpdateMesh();
		}

		// Use this for initialization
		private void Start () 
		{
		
		}

		// Update is called once per frame
		private void Update () 
		{
			// Each field is checked in its own if rather than an else-if, so every changed copy is
			// synced and one rebuild covers all changes in that frame.
			if (m_oldSize != m_size)
			{
				m_dirty = true;
				m_oldSize = m_size;
			}

			if (m_oldInnerColorLT != m_innerColorLT)
			{
				m_dirty = true;
				m_oldInnerColorLT = m_innerColorLT;
			}
			if (m_oldInnerColorRT != m_innerColorRT)
			{
				m_dirty = true;
				m_oldInnerColorRT = m_innerColorRT;
			}
			if (m_oldInnerColorLB != m_innerColorLB)
			{
				m_dirty = true;
				m_oldInnerColorLB = m_innerColorLB;
			}
			if (m_oldInnerColorRB != m_innerColorRB)
			{
				m_dirty = true;
				m_oldInnerColorRB = m_innerColorRB;
			}

			if (m_oldFrameColorLT != m_frameColorLT)
			{
				m_dirty = true;
				m_oldFrameColorLT = m_frameColorLT;
			}
			if (m_oldFrameColorRT != m_frameColorRT)
			{
				m_dirty = true;
				m_oldFrameColorRT = m_frameColorRT;
			}
			if (m_oldFrameColorLB != m_frameColorLB)
			{
				m_dirty = true;
				m_oldFrameColorLB = m_frameColorLB;
			}
			if (m_oldFrameColorRB != m_frameColorRB)
			{
				m_dirty = true;
				m_oldFrameColorRB = m_frameColorRB;
			}
			
			if (m_dirty)
			{
				UpdateMesh();
				m_dirty = false;
			}

		}

		public void ForceUpdateMesh()
		{
			// Syncing the copies here keeps the next Update from rebuilding the mesh a second time
			// for the same values.
			m_oldSize = m_size;
			
			m_oldInnerColorLT = m_innerColorLT;
			m_oldInnerColorRT = m_innerColorRT;
			m_oldInnerColorLB = m_innerColorLB;
			m_oldInnerColorRB = m_innerColorRB;
			
			m_oldFrameColorLT = m_frameColorLT;
			m_oldFrameColorRT = m_frameColorRT;
			m_oldFrameColorLB = m_frameColorLB;
			m_oldFrameColorRB = m_frameColorRB;

			m_dirty = false;

			UpdateMesh();
		}

		/// <summary>
		/// The mesh is nine quads of four vertices each. Quad 0 is the inner fill, quads 1 to 4 are
		/// the left, right, top and bottom frame strips, and quads 5 to 8 are the top-left,
		/// top-right, bottom-left and bottom-right frame corners. The positions and colors below
		/// follow that index order.
		/// </summary>
		private void UpdateMesh()
		{
			Mesh m = m_meshFilter.sharedMesh;

			//36 points
			Vector3[] pos = new Vector3[36];

			//36 colors
			Color[] colors = new Color[36];

			//54 indices
			int[] tri = new int[54];
			// Quad i uses vertices 4i to 4i+3 and indices 6i to 6i+5, split along the diagonal
			// from vertex 4i+1 to 4i+2. For example, quad 2 takes indices 12 to 17 as 8,9,10 and
			// 10,9,11.
			for (int i = 0; i < 9; ++i)
			{
				int ind = i*4;
				int ind2 = i*6;
				tri[ind2++] = ind;
				tri[ind2++] = ind + 1;
				tri[ind2++] = ind + 2;
				tri[ind2++] = ind + 2;
				tri[ind2++] = ind + 1;
				tri[ind2++] = ind + 3;
			}

			// The top-right and bottom-left corner quads are re-split here. Each corner quad has
			// one outer vertex with alpha 0 (20, 25, 30 and 35). Changing the diagonal keeps that
			// vertex in only one of the quad's two triangles, as the default split already does
			// for 20 and 35.
			tri[36] = 24;
			tri[37] = 25;
			tri[38] = 27;
			tri[39] = 24;
			tri[40] = 27;
			tri[41] = 26;

			tri[42] = 28;
			tri[43] = 29;
			tri[44] = 31;
			tri[45] = 28;
			tri[46] = 31;
			tri[47] = 30;

			//out
			float oxl = 0;
			float oxr = m_size.x;
			float oyt = 0;
			float oyb = -m_size.y;

			//outer
			float xl = 1;
			float xr = m_size.x - 1;
			float yt = -1;
			float yb = -m_size.y + 1;


			//------inner
			pos[0].Set(xl, yt, 0);
			pos[1].Set(xr, yt, 0);
			pos[2].Set(xl, yb, 0);
			pos[3].Set(xr, yb, 0);

			//------frame

			//left-top outer
			pos[4].Set(oxl, yt, 0);
			
			//left-top corner
			pos[5].Set(xl, yt, 0);

			//left-bottom outer
			pos[6].Set(oxl,  yb, 0);
			
			//left-bottom corner
			pos[7].Set(xl, yb, 0);

			//right-top outer
			pos[8].Set(xr, yt, 0);
			
			//right-top corner
			pos[9].Set(oxr, yt, 0);

			//right-bottom outer
			pos[10].Set(xr, yb, 0);
			
			//right-bottom corner
			pos[11].Set(oxr, yb, 0);



			//left-up outer T
			pos[12].Set(xl, oyt, 0);
			
			//left-up corner T
			pos[13].Set(xr, oyt, 0);
			
			//left-up inner0
			pos[14].Set(xl, yt,  0);

			//left-up inner1
			pos[15].Set(xr, yt,  0);

			//left-up inner2
			pos[16].Set(xl, yb,  0);

			//left-up inner3
			pos[17].Set(xr, yb,  0);



			//left-down inner0
			pos[18].Set(xl, oyb,  0);
			
			//left-down inner1
			pos[19].Set(xr, oyb,  0);


			//left-top outer T
			pos[20].Set(oxl, oyt, 0);
			
			//left-top corner T
			pos[21].Set(xl, oyt, 0);
			
			//left-top inner T
			pos[22].Set(oxl, yt, 0);
			
			//left-top inner T
			pos[23].Set(xl, yt, 0);




			//right-top outer 
			pos[24].Set(xr, oyt, 0);
			
			//right-top corner 
			pos[25].Set(oxr, oyt, 0);
			
			//right-top inner 
			pos[26].Set(xr, yt, 0);
			
			//right-top inner 
			pos[27].Set(oxr, yt, 0);

			//left-bottom inner0
			pos[28].Set(oxl, yb,  0);
			
			//left-bottom inner1
			pos[29].Set(xl, yb,  0);


			//left-bottom outer
			pos[30].Set(oxl, oyb, 0);
			
			//left-bottom corner
			pos[31].Set(xl, oyb, 0);


			//right-bottom inner0
			pos[32].Set(xr, yb,  0);			
			//right-bottom inner1
			pos[33].Set(oxr, yb,  0);

			//right-bottom outer
			pos[34].Set(xr, oyb, 0);			
			//right-bottom corner
			pos[35].Set(oxr, oyb, 0);





			// Inner vertices take the four inner colors directly, so the fill blends between them
			// across the quad.
			colors[0] = m_innerColorLT;
			colors[1] = m_innerColorRT;
			colors[2] = m_innerColorLB;
			colors[3] = m_innerColorRB;

			colors[4] = m_frameColorLT;
			colors[5] = m_frameColorLT;

			colors[6] = m_frameColorLB;
			colors[7] = m_frameColorLB;

			colors[8] = m_frameColorRT;
			colors[9] = m_frameColorRT;

			colors[10] = m_frameColorRB;
			colors[11] = m_frameColorRB;


			colors[12] = m_frameColorLT;
			colors[13] = m_frameColorRT;
			colors[14] = m_frameColorLT;
			colors[15] = m_frameColorRT;

			colors[16] = m_frameColorLB;
			colors[17] = m_frameColorRB;
			colors[18] = m_frameColorLB;
			colors[19] = m_frameColorRB;

			colors[20] = m_frameColorLT;
			// Clearing alpha on each outermost corner vertex (20, 25, 30, 35) makes the frame fade
			// out toward the four outer corners.
			colors[20].a = 0;
			colors[21] = m_frameColorLT;
			colors[22] = m_frameColorLT;
			colors[23] = m_frameColorLT;
			
			colors[24] = m_frameColorRT;
			colors[25] = m_frameColorRT;
			colors[25].a = 0;
			colors[26] = m_frameColorRT;
			colors[27] = m_frameColorRT;

			colors[28] = m_frameColorLB;
			colors[29] = m_frameColorLB;
			colors[30] = m_frameColorLB;
			colors[30].a = 0;
			colors[31] = m_frameColorLB;
			
			colors[32] = m_frameColorRB;
			colors[33] = m_frameColorRB;
			colors[34] = m_frameColorRB;
			colors[35] = m_frameColorRB;
			colors[35].a = 0;
				
			// Vertices and colors are assigned before triangles, so the index check runs against
			// the full 36-vertex array.
			m.vertices = pos;
			m.colors = colors;
			m.triangles = tri;
		}
}
