/*
 * Builds a nine-slice mesh: a 4 by 4 vertex grid whose corner cells stay m_cornerSize while the
 * middle bands stretch to fill m_size. The grid's origin is at the top left and it grows right and
 * down. UVs come from m_texRect, given in pixels of the material's main texture. Setting
 * ClippingRect turns on clipping from then on, and each rebuild trims vertices and UVs to that
 * rectangle. Update rebuilds only when m_autoUpdateMesh is set and the size, texture rect or
 * corner size changed.
 */
using UnityEngine;

[AddComponentMenu("M/GUI/MWCommonPanel2")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class MWCommonPanel2 : MonoBehaviour 
{

	public Vector2 m_size;

	public Rect m_texRect;

	/// <summary>
	/// corner width and height in TEXTURE pixel
	/// </summary>
	public Vector2 m_cornerSize;


	public bool m_autoUpdateMesh;

	private Vector2 m_sizeOld;
	private Rect m_texRectOld;
	private Vector2 m_cornerSizeOld;
	
	
	private Rect m_localClippingRect;
	private bool m_clip;

	private MeshFilter m_meshFilter;

	// Use this for initialization
	protected virtual void Awake () 
	{
		// Only the size copy is primed here. The texture rect and corner copies start at zero, so
		// the first automatic check with nonzero values triggers a rebuild.
		m_sizeOld = m_size;
		m_meshFilter = GetComponent<MeshFilter>();
		m_meshFilter.sharedMesh = new Mesh();
		ForceUpdateMesh();
	}
	
	public void ForceUpdateMesh()
	{
		UpdateMesh();
	}

	protected virtual void Start () 
	{
	
	}

	// Update is called once per frame
	protected virtual void Update () 
	{
		bool updateMesh = false;

		if (m_autoUpdateMesh)
		{
			// The else-if chain records at most one change per frame. If two fields change
			// together, the second is picked up on the next frame and causes another rebuild.
			if (m_size != m_sizeOld) 
			{
				updateMesh = true;
				m_sizeOld = m_size;
			}
			else if (m_texRectOld != m_texRect)
			{
				updateMesh = true;
				m_texRectOld = m_texRect;
			}
			else if (m_cornerSizeOld != m_cornerSize)
			{
				updateMesh = true;
				m_cornerSizeOld = m_cornerSize;
			}
		}

		if (updateMesh)
		{
			UpdateMesh();
		}
	}


	private void UpdateMesh()
	{
		// Without a material the mesh is left as it was.
		if (renderer.sharedMaterial == null)
		{
			return;
		}

		Mesh m = m_meshFilter.sharedMesh;	

		float texWidth = renderer.sharedMaterial.mainTexture.width;
		float texHeight = renderer.sharedMaterial.mainTexture.height;

		//16 vertices
		Vector3[] pos = new Vector3[16];
		// Columns are x = 0, cx, sx-cx and sx, and rows are y = 0, -cy, -(sy-cy) and -sy. For size
		// (100, 50) and corner (10, 8), that gives columns 0, 10, 90, 100 and rows 0, -8, -42,
		// -50.
		pos[0].Set(0, 0, 0);
		pos[1].Set(m_cornerSize.x, 0, 0);
		pos[2].Set(m_size.x- m_cornerSize.x, 0, 0);
		pos[3].Set(m_size.x, 0, 0);

		pos[4].Set(0, -m_cornerSize.y, 0);
		pos[5].Set(m_cornerSize.x, -m_cornerSize.y, 0);
		pos[6].Set(m_size.x - m_cornerSize.x, -m_cornerSize.y, 0);
		pos[7].Set(m_size.x, -m_cornerSize.y, 0);

		pos[8].Set(0, -m_size.y + m_cornerSize.y, 0);
		pos[9].Set(m_cornerSize.x, -m_size.y + m_cornerSize.y, 0);
		pos[10].Set(m_size.x - m_cornerSize.x, -m_size.y + m_cornerSize.y, 0);
		pos[11].Set(m_size.x, -m_size.y + m_cornerSize.y, 0);

		pos[12].Set(0, -m_size.y, 0);
		pos[13].Set(m_cornerSize.x, -m_size.y, 0);
		pos[14].Set(m_size.x - m_cornerSize.x, -m_size.y, 0);
		pos[15].Set(m_size.x, -m_size.y, 0);



		//UV
		float centerWidth = m_texRect.width - m_cornerSize.x*2;
		float centerHeight = m_texRect.height - m_cornerSize.y*2;


		// Pixel values are divided by the texture size to get 0 to 1 UVs. For example, xMin 32 on
		// a 256-wide texture gives u = 0.125.
		Rect texRectUV = new Rect(m_texRect.xMin / texWidth, m_texRect.yMin / texHeight, m_texRect.width / texWidth, m_texRect.height / texHeight);
		Rect texRectCenterUV = new Rect(texRectUV.xMin + m_cornerSize.x / texWidth, texRectUV.yMin + m_cornerSize.y / texHeight, centerWidth / texWidth, centerHeight / texHeight);

		Vector2[] uv = new Vector2[16];
		// v is written as 1 minus the value, so m_texRect y counts down from the top of the
		// texture while UV v counts up from the bottom.
		uv[0].Set(texRectUV.xMin, 1 - texRectUV.yMin);
		uv[1].Set(texRectCenterUV.xMin, 1 - texRectUV.yMin);
		uv[2].Set(texRectCenterUV.xMax, 1 - texRectUV.yMin);
		uv[3].Set(texRectUV.xMax, 1 - texRectUV.yMin);

		uv[4].Set(texRectUV.xMin, 1 - texRectCenterUV.yMin);
		uv[5].Set(texRectCenterUV.xMin, 1 - texRectCenterUV.yMin);
		uv[6].Set(texRectCenterUV.xMax, 1 - texRectCenterUV.yMin);
		uv[7].Set(texRectUV.xMax, 1 - texRectCenterUV.yMin);

		uv[8].Set(texRectUV.xMin, 1 - texRectCenterUV.yMax);
		uv[9].Set(texRectCenterUV.xMin, 1 - texRectCenterUV.yMax);
		uv[10].Set(texRectCenterUV.xMax, 1 - texRectCenterUV.yMax);
		uv[11].Set(texRectUV.xMax, 1 - texRectCenterUV.yMax);

		uv[12].Set(texRectUV.xMin, 1 - texRectUV.yMax);
		uv[13].Set(texRectCenterUV.xMin, 1 - texRectUV.yMax);
		uv[14].Set(texRectCenterUV.xMax, 1 - texRectUV.yMax);
		uv[15].Set(texRectUV.xMax, 1 - texRectUV.yMax);

		if (m_clip)
		{
			// The unclipped UVs are kept so that each interpolation below starts from the original
			// grid values, even after an earlier pass has changed uv.
			Vector2[] bakUV = (Vector2[])uv.Clone();
			//~~~~~~~~~~~~~~~~~~~~~~
			Rect rect = m_localClippingRect; 

			//invisible
			bool allInvisible = false;
			// In clip space x runs 0 to m_size.x and y runs downward from 0 to m_size.y. A rect
			// wholly right, left, below or above that area collapses every vertex to the origin,
			// so nothing is drawn.
			if (rect.xMin >= m_size.x || rect.xMax <= 0 || rect.yMin > m_size.y || -rect.yMax >= 0)
			{
				for (int i = 0; i < pos.Length; ++i)
				{
					pos[i].Set(0, 0, 0);
				}
				allInvisible = true;
			}
			
			if (!allInvisible)
			{
				//left side!
				if (rect.xMin > m_size.x - m_cornerSize.x)
				{
					// The left clip edge falls inside the right corner column, so columns 0 to 2
					// all move to rect.xMin. Column 2's u is moved across the corner's texture
					// span. With size 100, corner 10 and xMin 95, t = (95-90)/10 = 0.5, halfway
					// between the original column 2 and column 3 u.
					int[] indsL = {0, 1, 2, 4, 5, 6, 8, 9, 10, 12, 13, 14};
					for (int i = 0; i < indsL.Length; ++i)
					{
						pos[indsL[i]].x = rect.xMin;
					}

					float newUVX = Mathf.Lerp(bakUV[2].x, bakUV[3].x, (rect.xMin - (m_size.x - m_cornerSize.x)) / m_cornerSize.x);
					uv[2].x = newUVX;
					uv[6].x = newUVX;
					uv[10].x = newUVX;
					uv[14].x = newUVX;
				}
				else if (rect.xMin > m_cornerSize.x)
				{
					// The left edge is in the middle band, so columns 0 and 1 move to it. Column
					// 1's u is moved by (xMin - cx) / (sx - 2cx). With xMin 50, that is 40/80 =
					// 0.5.
					int[] indsL = {0, 1, 4, 5, 8, 9, 12, 13};
					for (int i = 0; i < indsL.Length; ++i)
					{
						pos[indsL[i]].x = rect.xMin;
					}

					float newUVX = Mathf.Lerp(bakUV[1].x, bakUV[2].x, (rect.xMin - (m_cornerSize.x)) / (m_size.x - m_cornerSize.x - m_cornerSize.x));
					uv[1].x = newUVX;
					uv[5].x = newUVX;
					uv[9].x = newUVX;
					uv[13].x = newUVX;
				}
				else if (rect.xMin > 0)
				{
					// The left edge is inside the left corner, so only column 0 moves, and its u
					// is moved toward column 1 by xMin / cx.
					int[] indsL = {0, 4, 8, 12};
					for (int i = 0; i < indsL.Length; ++i)
					{
						pos[indsL[i]].x = rect.xMin;
					}

					float newUVX = Mathf.Lerp(bakUV[0].x, bakUV[1].x, rect.xMin / m_cornerSize.x);
					uv[0].x = newUVX;
					uv[4].x = newUVX;
					uv[8].x = newUVX;
					uv[12].x = newUVX;
				}
				//right side!
				if (rect.xMax < m_cornerSize.x)
				{
					// The right edges mirror the left: the further left xMax lies, the more
					// columns collapse onto it. Each case moves the u of the nearest column still
					// standing between its two original neighbours.
					int[] indsR = {1, 2, 3, 5, 6, 7, 9, 10, 11, 13, 14, 15};
					for (int i = 0; i < indsR.Length; ++i)
					{
						pos[indsR[i]].x = rect.xMax;
					}
					
					float newUVX = Mathf.Lerp(bakUV[0].x, bakUV[1].x, rect.xMax / m_cornerSize.x);
					uv[1].x = newUVX;
					uv[5].x = newUVX;
					uv[9].x = newUVX;
					uv[13].x = newUVX;
				}
				else if (rect.xMax < m_size.x - m_cornerSize.x)
				{
					int[] indsR = {2, 3,  6, 7,  10, 11,  14, 15};
					for (int i = 0; i < indsR.Length; ++i)
					{
						pos[indsR[i]].x = rect.xMax;
					}
					float newUVX = Mathf.Lerp(bakUV[1].x, bakUV[2].x, (rect.xMax - m_cornerSize.x) / (m_size.x - m_cornerSize.x - m_cornerSize.x));
					uv[2].x = newUVX;
					uv[6].x = newUVX;
					uv[10].x = newUVX;
					uv[14].x = newUVX;
				}
				else if (rect.xMax < m_size.x)
				{
					int[] indsR = {3, 7,  11, 15};
					for (int i = 0; i < indsR.Length; ++i)
					{
						pos[indsR[i]].x = rect.xMax;
					}
					float newUVX = Mathf.Lerp(bakUV[2].x, bakUV[3].x, (rect.xMax - (m_size.x - m_cornerSize.x)) / m_cornerSize.x);
					uv[3].x = newUVX;
					uv[7].x = newUVX;
					uv[11].x = newUVX;
					uv[15].x = newUVX;
				}

				//up side!
				if (rect.yMin > m_size.y - m_cornerSize.y)
				{
					// The top edge (rect.yMin, measured downward) is in the bottom corner row, so
					// rows 0 to 2 move to y = -yMin. Row 2's v is moved between the original rows
					// 2 and 3.
					int[] indsT = {0, 1, 2, 3,  4, 5, 6, 7,  8, 9, 10, 11};
					for (int i = 0; i < indsT.Length; ++i)
					{
						pos[indsT[i]].y = -rect.yMin;
					}

					float newUVY = Mathf.Lerp(bakUV[8].y, bakUV[12].y, (rect.yMin - (m_size.y - m_cornerSize.y)) / m_cornerSize.y);
					uv[8].y = newUVY;
					uv[9].y = newUVY;
					uv[10].y = newUVY;
					uv[11].y = newUVY;
				}
				else if (rect.yMin > m_cornerSize.y)
				{
					// The top edge is in the middle band, so rows 0 and 1 move, and row 1's v is
					// moved between the original rows 1 and 2.
					int[] indsT = {0, 1, 2, 3,  4, 5, 6, 7};
					for (int i = 0; i < indsT.Length; ++i)
					{
						pos[indsT[i]].y = -rect.yMin;
					}

					float newUVY = Mathf.Lerp(bakUV[4].y, bakUV[8].y, (rect.yMin - (m_cornerSize.y)) / (m_size.y - m_cornerSize.y - m_cornerSize.y));
					uv[4].y = newUVY;
					uv[5].y = newUVY;
					uv[6].y = newUVY;
					uv[7].y = newUVY;
				}
				else if (rect.yMin > 0)
				{
					int[] indsT = {0, 1, 2, 3};
					for (int i = 0; i < indsT.Length; ++i)
					{
						pos[indsT[i]].y = -rect.yMin;
					}

					float newUVY = Mathf.Lerp(bakUV[0].y, bakUV[4].y, rect.yMin / m_cornerSize.y);
					uv[0].y = newUVY;
					uv[1].y = newUVY;
					uv[2].y = newUVY;
					uv[3].y = newUVY;
				}

				//bottom side!
				if (-rect.yMax > -m_cornerSize.y)
				{
					// Here rect.yMax < cy: the bottom edge sits in the top corner band, so rows 1
					// to 3 move to it. Row 1's v is moved between the original rows 0 and 1. The
					// two branches after this handle the middle and bottom bands the same way.
					int[] indsB = {4, 5, 6, 7,    8, 9, 10, 11,   12, 13, 14, 15};
					for (int i = 0; i < indsB.Length; ++i)
					{
						pos[indsB[i]].y = -rect.yMax;
					}

					float newUVY = Mathf.Lerp(bakUV[0].y, bakUV[4].y, rect.yMax / m_cornerSize.y);
					uv[4].y = newUVY;
					uv[5].y = newUVY;
					uv[6].y = newUVY;
					uv[7].y = newUVY;
				}
				else if (-rect.yMax > -(m_size.y - m_cornerSize.y))
				{
					int[] indsB = {8, 9, 10, 11,   12, 13, 14, 15};
					for (int i = 0; i < indsB.Length; ++i)
					{
						pos[indsB[i]].y = -rect.yMax;
					}

					float newUVY = Mathf.Lerp(bakUV[4].y, bakUV[8].y, (rect.yMax - m_cornerSize.y) / (m_size.y - m_cornerSize.y - m_cornerSize.y));
					uv[8].y = newUVY;
					uv[9].y = newUVY;
					uv[10].y = newUVY;
					uv[11].y = newUVY;
				}
				else if (-rect.yMax > -m_size.y)
				{
					int[] indsB = {12, 13, 14, 15};
					for (int i = 0; i < indsB.Length; ++i)
					{
						pos[indsB[i]].y = -rect.yMax;
					}
										
					float newUVY = Mathf.Lerp(bakUV[8].y, bakUV[12].y, (rect.yMax - (m_size.y - m_cornerSize.y)) / m_cornerSize.y);
					uv[12].y = newUVY;
					uv[13].y = newUVY;
					uv[14].y = newUVY;
					uv[15].y = newUVY;
				}
			}
		}
		//~~~~~~~~~~~~~~~~~~~~~~

		m.vertices = pos;
		m.uv = uv;

		//54 indices
		int[] tri = {0, 1, 4,   4, 1, 5,   1, 2, 5,   5, 2, 6,   2, 3, 6,   6, 3, 7,
					 4, 5, 8,    8, 5, 9,   5 ,6, 9,   9, 6, 10,  6, 7, 10,  10, 7, 11,
					 8, 9, 12,   12, 9, 13, 9, 10, 13, 13, 10, 14, 10, 11, 14, 14, 11, 15			 
					 };

		// The index list splits the 4 by 4 grid into nine quads, row by row, each as two
		// triangles. Bounds are recalculated because clipping or resizing changes the mesh extent.
		m.triangles = tri;
		m.RecalculateBounds();
	}

	/// <summary>
	/// Set-only. It maps the world rect into local space through Rect3D and worldToLocalMatrix,
	/// then negates and swaps y so y grows downward like the panel's layout. For example, a local y
	/// range of -30 to -5 becomes yMin 5 and yMax 30. Once set, m_clip stays true for all later
	/// rebuilds, and the mesh is rebuilt at once.
	/// </summary>
	public Rect ClippingRect
	{
		set
		{
			Rect3D rect3d = new Rect3D(value);
			rect3d = Rect3D.MultFast(rect3d, transform.worldToLocalMatrix);
			m_localClippingRect = rect3d.GetRect();
			float yMin = -m_localClippingRect.yMax;
			m_localClippingRect.yMax = -m_localClippingRect.yMin;
			m_localClippingRect.yMin = yMin;

			m_clip = true;
			UpdateMesh();	
		}
	}

}
