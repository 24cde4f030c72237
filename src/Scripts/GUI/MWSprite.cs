/*
 * Builds and keeps up to date a Unity mesh that draws one rectangular region of a texture at a
 * given pixel size. The region is either stretched over a single quad or tiled by repeating or
 * mirroring it along each axis, and each vertex gets a color that tints the image by a base color
 * and optional horizontal and vertical gradients. Awake creates the mesh and caches the current
 * settings, and Start builds it once. After that, Update compares the public fields against cached
 * copies every frame and rebuilds when any of them differ. SetUVs supplies the texture region and
 * derives the tile's pixel size from it, while UpdateMesh turns size, tile size, tiling modes and
 * region into geometry before GetColor colors it. The remaining members expose the single texture,
 * frame and material through the sprite aggregation interface.
 */
using UnityEngine;

/// <summary>
/// Sprite class for MW.  This is a sprite class that uses a mesh and single image, which can be tiled by repeating or mirroring
/// and tinted with a color and horizontal/vertical color gradients.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[AddComponentMenu("M/GUI/MWSprite")]
public class MWSprite : MWGUIElement, ISpriteAggregator
{
    /// <summary>
    /// Chosen separately for the horizontal (U) and vertical (V) axis. NoTiling stretches the whole
    /// UV region once across the sprite on that axis. Repeat lays full-size copies of the image
    /// side by side and cuts the last one short. Mirror does the same but flips every odd-indexed
    /// tile on that axis, counting from 0, so neighbouring tiles meet at mirrored edges.
    /// </summary>
    public enum TilingMode
    {
        NoTiling,
        Repeat,
        Mirror,
    };

    /// <summary>
    /// Base tint multiplied into every vertex color by GetColor. When both gradient arrays are
    /// empty it is the only color applied.
    /// </summary>
    public Color m_color = Color.white;
    /// <summary>
    /// Gradient stops spread evenly from the left edge (first entry) to the right edge (last
    /// entry). GetColor interpolates between the two neighbouring stops at each vertex and
    /// multiplies the result into the color. An empty array adds no horizontal tint.
    /// </summary>
    public Color[] m_horizontalColors;
    /// <summary>
    /// Gradient stops spread evenly from the top edge (first entry) to the bottom edge (last
    /// entry), sampled and multiplied in the same way as the horizontal stops.
    /// </summary>
    public Color[] m_verticalColors;
    /// <summary>
    /// Sprite size in the same pixel units as m_imageSize. UpdateMesh scales it by
    /// m_worldUnitsPerScreenPixel to get the mesh width and height, and divides it by m_imageSize
    /// to count tiles. A zero or negative component leaves the mesh empty.
    /// </summary>
    public Vector2 m_size;
    /// <summary>
    /// Horizontal tiling mode. Update rebuilds the mesh when this or the vertical mode changes, and
    /// together the two choose one of the nine layouts in UpdateMesh.
    /// </summary>
    public TilingMode m_tilingModeU = TilingMode.NoTiling;
    public TilingMode m_tilingModeV = TilingMode.NoTiling;
    /// <summary>
    /// Returned as the single source texture by SourceTextures. The mesh code reads the texture
    /// size from the renderer's shared material, not from this field.
    /// </summary>
    public Texture2D m_image;

    /// <summary>
    /// Normalized texture region drawn by each full tile, written only by SetUVs. Every UV built in
    /// UpdateMesh is taken from its edges, or from an edge plus or minus a partial-tile span.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Rect m_uvRect;
    /// <summary>
    /// Pixel size of one full tile, derived in SetUVs as the region's UV size times the material's
    /// texture size. For example, a region 0.25 wide on a 512-pixel-wide texture gives 128. Tile
    /// counts divide m_size by this value, so Awake raises each component to at least 1.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private Vector2 m_imageSize;
    /// <summary>
    /// The one frame this sprite reports. SpriteFrames and DefaultFrame both hand out this same
    /// instance.
    /// </summary>
    private CSpriteFrame m_frame = new CSpriteFrame();

    /// <summary>
    /// Backing value for DoNotTrimImages, serialized with the component.
    /// </summary>
    public bool m_doNotTrimImages;

    /// <summary>
    /// Fetched in Awake. UpdateMesh reads the texture width and height from its shared material.
    /// </summary>
    [System.NonSerialized]
    private MeshRenderer m_renderer;
    /// <summary>
    /// Found in Awake and given m_mesh to draw. The RequireComponent attributes on the class make
    /// sure a MeshFilter and a MeshRenderer are present.
    /// </summary>
    [System.NonSerialized]
    private MeshFilter m_meshFilter;
    /// <summary>
    /// Created in Awake and owned by this component. It is not serialized, so UpdateMesh can only
    /// run once Awake has created it.
    /// </summary>
    [System.NonSerialized]
    private Mesh m_mesh;
    /// <summary>
    /// Copies of the watched settings as of the last check. Update compares the live fields against
    /// them, refreshes each copy that differs and marks the sprite dirty.
    /// </summary>
    private Vector2 m_oldSize;
    private TilingMode m_oldTilingModeU;
    private TilingMode m_oldTilingModeV;
    private Color m_oldColor;
    /// <summary>
    /// These start empty and Awake does not seed them. As a result, the first Update sees any
    /// non-empty gradient array as changed and triggers one rebuild.
    /// </summary>
    private Color[] m_oldHorizontalColors = new Color[ 0 ];
    private Color[] m_oldVerticalColors = new Color[ 0 ];
    /// <summary>
    /// Set by Update's change checks or by CalcSize. Update rebuilds the mesh and clears the flag
    /// in the same frame.
    /// </summary>
    private bool m_isDirty;

    ////////////////////////////////////////////////
    /// Unity virtual methods
    ////////////////////////////////////////////////
    protected override void Awake()
    {
        // The base class's Awake runs before any local setup.
        base.Awake();

        // Seeding the cached values from the current fields keeps the first Update from treating
        // unchanged size, tiling modes or color as edits.
        m_oldSize = m_size;
        m_oldTilingModeU = m_tilingModeU;
        m_oldTilingModeV = m_tilingModeV;
        m_oldColor = m_color;
        m_isDirty = false;

        // Each instance gets a fresh mesh, assigned to the MeshFilter so that everything later
        // written through m_mesh is what gets drawn. It must exist before Start, SetUVs or
        // OnReposition call UpdateMesh.
        m_mesh = new Mesh();
        m_meshFilter = gameObject.GetComponent< MeshFilter >();
        m_meshFilter.mesh = m_mesh;

        m_renderer = gameObject.GetComponent< MeshRenderer >();

        // Keeps the tile-count divisions in UpdateMesh finite. A serialized zero would otherwise
        // make m_size / m_imageSize infinite or undefined before CeilToInt.
        m_imageSize.x = Mathf.Max( m_imageSize.x, 1 );
        m_imageSize.y = Mathf.Max( m_imageSize.y, 1 );
    }

    protected override void Start()
    {
        base.Start();

        // Builds the initial mesh once the base Start has run. By this point Awake has already
        // created m_mesh and found the renderer that UpdateMesh relies on.
        UpdateMesh();
    }

    /// <summary>
    /// Computes the color of one vertex from its position in mesh-local space, where x runs from 0
    /// at the left edge to w at the right and y from 0 at the top to -h at the bottom. Starting
    /// from m_color, it multiplies in the vertical gradient sampled at the vertex's height, then
    /// the horizontal gradient sampled at its x. Each sample is a linear blend of the two nearest
    /// evenly spaced stops. Because only vertices are colored, stops between the ends take effect
    /// only where tile edges place vertices; the single untiled quad samples just the first and
    /// last stops.
    /// </summary>
    private Color GetColor( Vector3 v )
    {
        Color color = m_color;

        int verticalColorsLength = m_verticalColors.Length;
        if ( verticalColorsLength > 0 )
        {
            // Maps the vertex's depth to a position along the stops, from 0 at the top to
            // verticalColorsLength - 1 at the bottom. For example, with 3 stops and a vertex a
            // quarter of the way down, y = 0.25 * 2 = 0.5. That gives topIndex 0 and a color
            // halfway between stops 0 and 1.
            float y = -v.y / ( m_worldUnitsPerScreenPixel * m_size.y ) * ( verticalColorsLength - 1 );
            float y1 = Mathf.Floor( y );
            int topIndex = (int)y1;

            // Only a vertex exactly on the bottom edge lands on the last stop, and it takes that
            // stop unblended because there is no topIndex + 1 to blend towards. A one-entry array
            // always lands here, since its scale factor is 0 and y is 0 for every vertex.
            if ( topIndex == verticalColorsLength - 1 )
            {
                color *= m_verticalColors[ topIndex ];
            }
            else
            {
                // Keeps only the fractional part of y as the blend weight between stop topIndex
                // and the stop below it.
                y -= y1;

                // Each channel is blended and multiplied separately, alpha included, so the
                // gradient scales m_color rather than replacing it. A white stop leaves the color
                // unchanged.
                color.r *= Mathf.Lerp( m_verticalColors[ topIndex ].r, m_verticalColors[ topIndex + 1 ].r, y );
                color.g *= Mathf.Lerp( m_verticalColors[ topIndex ].g, m_verticalColors[ topIndex + 1 ].g, y );
                color.b *= Mathf.Lerp( m_verticalColors[ topIndex ].b, m_verticalColors[ topIndex + 1 ].b, y );
                color.a *= Mathf.Lerp( m_verticalColors[ topIndex ].a, m_verticalColors[ topIndex + 1 ].a, y );
            }
        }

        int horizontalColorsLength = m_horizontalColors.Length;
        if ( horizontalColorsLength > 0 )
        {
            // Same mapping across the width, from 0 at the left edge to horizontalColorsLength - 1
            // at the right. For example, 2 stops and a vertex three quarters of the way across
            // give x = 0.75, which blends 75% of the way towards the right stop.
            float x = v.x / ( m_worldUnitsPerScreenPixel * m_size.x ) * ( horizontalColorsLength - 1 );
            float x1 = Mathf.Floor( x );
            int leftIndex = (int)x1;

            // The right edge lands exactly on the last stop and uses it unblended, so the code
            // never reads an index past the end of the array.
            if ( leftIndex == horizontalColorsLength - 1 )
            {
                color *= m_horizontalColors[ leftIndex ];
            }
            else
            {
                // The fractional part of x becomes the weight towards the stop to the right of
                // leftIndex.
                x -= x1;

                color.r *= Mathf.Lerp( m_horizontalColors[ leftIndex ].r, m_horizontalColors[ leftIndex + 1 ].r, x );
                color.g *= Mathf.Lerp( m_horizontalColors[ leftIndex ].g, m_horizontalColors[ leftIndex + 1 ].g, x );
                color.b *= Mathf.Lerp( m_horizontalColors[ leftIndex ].b, m_horizontalColors[ leftIndex + 1 ].b, x );
                color.a *= Mathf.Lerp( m_horizontalColors[ leftIndex ].a, m_horizontalColors[ leftIndex + 1 ].a, x );
            }
        }

        // The result is m_color times both gradient samples, channel by channel. The vertical
        // factor is applied before the horizontal one, which does not change the product.
        return color;
    }

    /// <summary>
    /// Rebuilds m_mesh from scratch: vertices, UVs and triangles first, then colors. The origin is
    /// the sprite's top-left corner, with x growing to the right and y growing downward as negative
    /// values. Each tile is its own quad of four unshared vertices in the order top-left,
    /// top-right, bottom-left, bottom-right, joined by triangles (0,1,2) and (2,1,3), so
    /// neighbouring tiles can carry different UVs. Full tiles are m_imageSize pixels, while the
    /// last row and column are cut short to the remainder of m_size and show only the matching part
    /// of the region.
    /// </summary>
    private void UpdateMesh()
    {        
        // Clearing first means the early return below leaves an empty mesh rather than stale
        // geometry from an earlier size.
        m_mesh.Clear();
        
        // Converts the pixel size to world units by m_worldUnitsPerScreenPixel. The same factor
        // converts tile sizes and remainders further down.
        float w = m_worldUnitsPerScreenPixel * m_size.x;
        float h = m_worldUnitsPerScreenPixel * m_size.y;
        if ( w <= 0 || h <= 0 )
        {
            return;
        }

        // Texture size in pixels, read from the renderer's material. The partial-tile branches
        // divide pixel remainders by it to turn them into normalized UV lengths.
        Vector2 texture_size = new Vector2( m_renderer.sharedMaterial.mainTexture.width, m_renderer.sharedMaterial.mainTexture.height );
        // This is zero, so every plus or minus half_pixel_offset term below leaves the UV exactly
        // on an edge of m_uvRect.
        Vector2 half_pixel_offset = Vector2.zero;

        // Filled by whichever of the nine tiling-mode branches matches. The color pass after the
        // branches reads its length.
        Vector3[] vertices = null;
        // With no tiling on either axis, the whole region is stretched over one w by h quad made
        // of four vertices and two triangles.
        if ( m_tilingModeU == TilingMode.NoTiling && m_tilingModeV == TilingMode.NoTiling )
        {
            vertices = new Vector3[ 4 ];

            // Corners go in the fixed order top-left, top-right, bottom-left, bottom-right. The y
            // values are negative because the sprite extends downward from its origin.
            vertices[ 0 ] = Vector3.zero;
            vertices[ 1 ] = new Vector3( w, 0, 0 );
            vertices[ 2 ] = new Vector3( 0, -h, 0 );
            vertices[ 3 ] = new Vector3( w, -h, 0 );

            m_mesh.vertices = vertices;

            Vector2[] uvs = new Vector2[ 4 ];
            // Top vertices take yMax and bottom ones take yMin, so the image appears upright even
            // though the mesh's y runs downward.
            uvs[ 0 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
            uvs[ 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
            uvs[ 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
            uvs[ 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );

            m_mesh.uv = uvs;

            // Both triangles use the same vertex order pattern, (0,1,2) and (2,1,3), so they wind
            // the same way and the two halves of the quad face the same side.
            int[] triangles = new int[ 6 ];
            triangles[ 0 ] = 0;
            triangles[ 1 ] = 1;
            triangles[ 2 ] = 2;
            triangles[ 3 ] = 2;
            triangles[ 4 ] = 1;
            triangles[ 5 ] = 3;
            m_mesh.triangles = triangles;
        }

        else if ( m_tilingModeU == TilingMode.NoTiling && m_tilingModeV == TilingMode.Mirror )
        {
            // Vertical-only mirroring uses one column spanning the full width w and num_rows
            // stacked rows, each a separate quad. For example, m_size.y 100 with a 32-pixel tile
            // gives CeilToInt(3.125) = 4 rows, 16 vertices and 24 triangle indices. Rows 0 to 2
            // are full and the last row is 4 pixels tall.
            int num_rows = Mathf.CeilToInt( m_size.y / m_imageSize.y );
            int num_vertical_verts = num_rows * 2;
            // Each row needs four vertices and six triangle indices. The arrays are sized exactly
            // for that, so the loop plus the final row fill every slot.
            vertices = new Vector3[ 2 * num_vertical_verts ];
            Vector2[] uvs = new Vector2[ vertices.Length ];
            int[] triangles = new int[ num_rows * 6 ];

            int cur_vert = 0;
            int cur_triangle = 0;

            float image_height = m_worldUnitsPerScreenPixel * m_imageSize.y;
            float cur_y;

            // Lays out every row except the last at full tile height. The last row is written
            // after the loop because its height can be partial. With a single row this loop runs
            // zero times.
            for ( int i = 0; i < num_rows - 1; ++i )
            {
                // Rows step downward by one full tile height in world units, so row i starts at -i
                // * image_height.
                cur_y = i * -image_height;

                vertices[ cur_vert ] = new Vector3( 0, cur_y, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( w, cur_y, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( 0, cur_y - image_height, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( w, cur_y - image_height, 0 );

                // Even rows map yMax to their top edge, as the untiled quad does. Odd rows swap
                // yMax and yMin so they appear upside down, which turns each seam between rows
                // into a mirror line.
                if ( i % 2 == 0 )
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMin + half_pixel_offset.y );
                }
                else
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMax - half_pixel_offset.y );
                }

                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                // Each quad uses four vertex slots and six triangle indices. The counters carry on
                // into the last row after the loop.
                cur_vert += 4;
                cur_triangle += 6;
            }

            // The last row starts just below the full rows, num_rows - 1 tile heights down.
            cur_y = ( num_rows - 1 ) * -image_height;
            // Pixel height of the last row. A zero remainder means m_size.y is an exact multiple
            // of the tile, so the last row is full. For example, 96 over 32 gives 32, while 100
            // over 32 gives 4.
            float last_image_height = m_size.y % m_imageSize.y;
            if ( last_image_height == 0 )
            {
                last_image_height = m_imageSize.y;
            }

            // last set of verts/tris
            vertices[ cur_vert ] = new Vector3( 0, cur_y, 0 );
            vertices[ cur_vert + 1 ] = new Vector3( w, cur_y, 0 );
            // The bottom edge sits last_image_height pixels below the row's top, scaled to world
            // units, so the stack of rows ends at -h.
            vertices[ cur_vert + 2 ] = new Vector3( 0, cur_y - m_worldUnitsPerScreenPixel * last_image_height, 0 );
            vertices[ cur_vert + 3 ] = new Vector3( w, cur_y - m_worldUnitsPerScreenPixel * last_image_height, 0 );

            // The last row's index is num_rows - 1, so an odd num_rows makes it an even, upright
            // row. Its UVs then run from the region's top edge down by last_image_height /
            // texture_size.y, for example 4 / 256 = 0.015625, showing only the top slice of the
            // image. A flipped last row instead starts at yMin and rises by the same amount,
            // taking the slice next to the mirrored seam above.
            if ( num_rows % 2 == 1 )
            {
                uvs[ cur_vert ] = new Vector2( m_uvRect.xMin, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin, m_uvRect.yMax - last_image_height / texture_size.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMax - last_image_height / texture_size.y );
            }
            else
            {
                uvs[ cur_vert ] = new Vector2( m_uvRect.xMin, m_uvRect.yMin + half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMin + half_pixel_offset.y );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin, m_uvRect.yMin + last_image_height / texture_size.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMin + last_image_height / texture_size.y );
            }

            triangles[ cur_triangle + 0 ] = cur_vert;
            triangles[ cur_triangle + 1 ] = cur_vert + 1;
            triangles[ cur_triangle + 2 ] = cur_vert + 2;
            triangles[ cur_triangle + 3 ] = cur_vert + 2;
            triangles[ cur_triangle + 4 ] = cur_vert + 1;
            triangles[ cur_triangle + 5 ] = cur_vert + 3;

            m_mesh.vertices = vertices;
            m_mesh.uv = uvs;
            m_mesh.triangles = triangles;
        }

        else if ( m_tilingModeU == TilingMode.NoTiling && m_tilingModeV == TilingMode.Repeat )
        {
            // Vertical-only repeating uses the same row layout as the mirrored case, but every row
            // gets identical upright UVs, so the image simply restarts at each row boundary.
            int num_rows = Mathf.CeilToInt( m_size.y / m_imageSize.y );
            int num_vertical_verts = num_rows * 2;
            vertices = new Vector3[ 2 * num_vertical_verts ];
            Vector2[] uvs = new Vector2[ vertices.Length ];
            int[] triangles = new int[ num_rows * 6 ];

            int cur_vert = 0;
            int cur_triangle = 0;

            float image_height = m_worldUnitsPerScreenPixel * m_imageSize.y;
            float cur_y;

            // All rows except the last are full height. With a single row the loop is skipped and
            // only the block after it runs.
            for ( int i = 0; i < num_rows - 1; ++i )
            {
                cur_y = i * -image_height;

                vertices[ cur_vert ] = new Vector3( 0, cur_y, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( w, cur_y, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( 0, cur_y - image_height, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( w, cur_y - image_height, 0 );

                // Every full row maps the whole region upright, from yMax at its top to yMin at
                // its bottom, whatever its index.
                uvs[ cur_vert ] = new Vector2( m_uvRect.xMin, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin, m_uvRect.yMin + half_pixel_offset.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMin + half_pixel_offset.y );

                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }

            // Same starting depth, remainder and zero-remainder rule as in the mirrored branch
            // above.
            cur_y = ( num_rows - 1 ) * -image_height;
            float last_image_height = m_size.y % m_imageSize.y;
            if ( last_image_height == 0 )
            {
                last_image_height = m_imageSize.y;
            }

            // last set of verts/tris
            vertices[ cur_vert ] = new Vector3( 0, cur_y, 0 );
            vertices[ cur_vert + 1 ] = new Vector3( w, cur_y, 0 );
            vertices[ cur_vert + 2 ] = new Vector3( 0, cur_y - m_worldUnitsPerScreenPixel * last_image_height, 0 );
            vertices[ cur_vert + 3 ] = new Vector3( w, cur_y - m_worldUnitsPerScreenPixel * last_image_height, 0 );
            
            // The partial last row always shows the top slice of the image, from yMax down by
            // last_image_height / texture_size.y. This matches the top of every full row above it.
            uvs[ cur_vert ] = new Vector2( m_uvRect.xMin, m_uvRect.yMax - half_pixel_offset.y );
            uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMax - half_pixel_offset.y );
            uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin, m_uvRect.yMax - last_image_height / texture_size.y );
            uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax, m_uvRect.yMax - last_image_height / texture_size.y );

            triangles[ cur_triangle + 0 ] = cur_vert;
            triangles[ cur_triangle + 1 ] = cur_vert + 1;
            triangles[ cur_triangle + 2 ] = cur_vert + 2;
            triangles[ cur_triangle + 3 ] = cur_vert + 2;
            triangles[ cur_triangle + 4 ] = cur_vert + 1;
            triangles[ cur_triangle + 5 ] = cur_vert + 3;

            m_mesh.vertices = vertices;
            m_mesh.uv = uvs;
            m_mesh.triangles = triangles;
        }

        else if ( m_tilingModeU == TilingMode.Mirror && m_tilingModeV == TilingMode.NoTiling )
        {
            // Horizontal-only mirroring places num_columns quads left to right, each spanning the
            // full height h. For example, m_size.x 200 with a 64-pixel tile gives CeilToInt(3.125)
            // = 4 columns, with the last one 8 pixels wide.
            int num_columns = Mathf.CeilToInt( m_size.x / m_imageSize.x );
            int num_horizontal_verts = num_columns * 2;
            vertices = new Vector3[ 2 * num_horizontal_verts ];
            Vector2[] uvs = new Vector2[ vertices.Length ];
            int[] triangles = new int[ num_columns * 6 ];

            int cur_vert = 0;
            int cur_triangle = 0;
            float image_width = m_worldUnitsPerScreenPixel * m_imageSize.x;
            float cur_x;

            for ( int i = 0; i < num_columns - 1; ++i )
            {
                // Column i starts i full tile widths to the right of the origin.
                cur_x = i * image_width;

                vertices[ cur_vert ] = new Vector3( cur_x, 0, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( cur_x + image_width, 0, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( cur_x, -h, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( cur_x + image_width, -h, 0 );
                
                // Even columns read the region left to right. Odd columns swap xMin and xMax so
                // they are mirrored about each shared vertical edge.
                if ( i % 2 == 0 )
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                }
                else
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                }

                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }

            cur_x = ( num_columns - 1 ) * image_width;
            // Pixel width of the last column, which is the full tile width when m_size.x divides
            // evenly.
            float last_image_width = m_size.x % m_imageSize.x;
            if ( last_image_width == 0 )
            {
                last_image_width = m_imageSize.x;
            }

            // last set of verts/tris
            vertices[ cur_vert ] = new Vector3( cur_x, 0, 0 );
            // The right edge is last_image_width pixels past the column's start, in world units,
            // so the row of columns ends at w.
            vertices[ cur_vert + 1 ] = new Vector3( cur_x + m_worldUnitsPerScreenPixel * last_image_width, 0, 0 );
            vertices[ cur_vert + 2 ] = new Vector3( cur_x, -h, 0 );
            vertices[ cur_vert + 3 ] = new Vector3( cur_x + m_worldUnitsPerScreenPixel * last_image_width, -h, 0 );
            
            // The last column's index is num_columns - 1, so an even column count makes it odd and
            // mirrored. In that case its UVs start at xMax and move left by last_image_width /
            // texture_size.x, taking the slice next to the seam. Otherwise it is upright and takes
            // the left slice starting at xMin.
            if ( num_columns % 2 == 0 )
            {
                uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
            }
            else
            {
                uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
            }

            triangles[ cur_triangle + 0 ] = cur_vert;
            triangles[ cur_triangle + 1 ] = cur_vert + 1;
            triangles[ cur_triangle + 2 ] = cur_vert + 2;
            triangles[ cur_triangle + 3 ] = cur_vert + 2;
            triangles[ cur_triangle + 4 ] = cur_vert + 1;
            triangles[ cur_triangle + 5 ] = cur_vert + 3;

            m_mesh.vertices = vertices;
            m_mesh.uv = uvs;
            m_mesh.triangles = triangles;
        }

        else if ( m_tilingModeU == TilingMode.Repeat && m_tilingModeV == TilingMode.NoTiling )
        {
            // Horizontal-only repeating uses the same column layout as the mirrored case, with
            // every column upright. V is stretched over the full height using the bare yMax and
            // yMin edges.
            int num_columns = Mathf.CeilToInt( m_size.x / m_imageSize.x );
            int num_horizontal_verts = num_columns * 2;
            vertices = new Vector3[ 2 * num_horizontal_verts ];
            Vector2[] uvs = new Vector2[ vertices.Length ];
            int[] triangles = new int[ num_columns * 6 ];

            int cur_vert = 0;
            int cur_triangle = 0;
            float image_width = m_worldUnitsPerScreenPixel * m_imageSize.x;
            float cur_x;

            // All columns except the last are written at full tile width. A sprite no wider than
            // one tile skips straight to the last column.
            for ( int i = 0; i < num_columns - 1; ++i )
            {
                cur_x = i * image_width;

                vertices[ cur_vert ] = new Vector3( cur_x, 0, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( cur_x + image_width, 0, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( cur_x, -h, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( cur_x + image_width, -h, 0 );

                uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin );

                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }

            // The last column starts right after the full ones, and its width follows the same
            // remainder rule as before.
            cur_x = ( num_columns - 1 ) * image_width;
            float last_image_width = m_size.x % m_imageSize.x;
            if ( last_image_width == 0 )
            {
                last_image_width = m_imageSize.x;
            }

            // last set of verts/tris
            vertices[ cur_vert ] = new Vector3( cur_x, 0, 0 );
            vertices[ cur_vert + 1 ] = new Vector3( cur_x + m_worldUnitsPerScreenPixel * last_image_width, 0, 0 );
            vertices[ cur_vert + 2 ] = new Vector3( cur_x, -h, 0 );
            vertices[ cur_vert + 3 ] = new Vector3( cur_x + m_worldUnitsPerScreenPixel * last_image_width, -h, 0 );
            
            // The partial last column shows the left slice of the image, from xMin across
            // last_image_width / texture_size.x. For example, 8 pixels of a 512-pixel texture
            // gives 0.015625.
            uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax );
            uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax );
            uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin );
            uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin );

            triangles[ cur_triangle + 0 ] = cur_vert;
            triangles[ cur_triangle + 1 ] = cur_vert + 1;
            triangles[ cur_triangle + 2 ] = cur_vert + 2;
            triangles[ cur_triangle + 3 ] = cur_vert + 2;
            triangles[ cur_triangle + 4 ] = cur_vert + 1;
            triangles[ cur_triangle + 5 ] = cur_vert + 3;

            m_mesh.vertices = vertices;
            m_mesh.uv = uvs;
            m_mesh.triangles = triangles;
        }

        else if ( m_tilingModeU == TilingMode.Repeat && m_tilingModeV == TilingMode.Repeat )
        {
            // A two-dimensional grid of num_columns by num_rows quads with four vertices each. It
            // is written in four passes so that only the last column and the last row carry
            // partial sizes: interior full tiles, then the last column for every row but the last,
            // then the last row for every column but the last, and finally the bottom-right
            // corner. For example, a 200 by 100 sprite with a 64 by 32 tile gives 4 by 4 tiles, 64
            // vertices and 96 triangle indices.
            int num_columns = Mathf.CeilToInt( m_size.x / m_imageSize.x );
            int num_rows = Mathf.CeilToInt( m_size.y / m_imageSize.y );
            int num_horizontal_verts = num_columns * 2;
            int num_vertical_verts = num_rows * 2;            
            vertices = new Vector3[ num_horizontal_verts * num_vertical_verts ];
            Vector2[] uvs = new Vector2[ vertices.Length ];
            int[] triangles = new int[ num_columns * num_rows * 6 ];

            int cur_vert = 0;
            int cur_triangle = 0;
            float image_width = m_worldUnitsPerScreenPixel * m_imageSize.x;
            float image_height = m_worldUnitsPerScreenPixel * m_imageSize.y;
            float cur_x, cur_y;

            // first do all the rows except for the last one
            for ( int row = 0; row < num_rows - 1; ++row )
            {
                // Each interior row starts one full tile height lower than the previous one.
                cur_y = row * -image_height;

                // each row, do all the columns except for the last one
                for ( int col = 0; col < num_columns - 1; ++col )
                {
                    // Each interior tile starts one full tile width further right, and all of them
                    // map the whole region upright.
                    cur_x = col * image_width;
                    
                    vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                    vertices[ cur_vert + 1 ] = new Vector3( cur_x + image_width, cur_y, 0 );
                    vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - image_height, 0 );
                    vertices[ cur_vert + 3 ] = new Vector3( cur_x + image_width, cur_y - image_height, 0 );
                                        
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );

                    triangles[ cur_triangle + 0 ] = cur_vert;
                    triangles[ cur_triangle + 1 ] = cur_vert + 1;
                    triangles[ cur_triangle + 2 ] = cur_vert + 2;
                    triangles[ cur_triangle + 3 ] = cur_vert + 2;
                    triangles[ cur_triangle + 4 ] = cur_vert + 1;
                    triangles[ cur_triangle + 5 ] = cur_vert + 3;

                    cur_vert += 4;
                    cur_triangle += 6;
                }
            }

            // These are the left edge of the last column and the top of the last row. The
            // last-column pass uses this cur_x. The last-row loop overwrites it, which is why the
            // corner recomputes it.
            cur_x = ( num_columns - 1 ) * image_width;
            cur_y = ( num_rows - 1 ) * -image_height;

            // Each axis falls back to a full tile when m_size divides evenly, so the last column
            // and row are never zero-sized.
            float last_image_width = m_size.x % m_imageSize.x;
            if ( last_image_width == 0 )
            {
                last_image_width = m_imageSize.x;
            }

            float last_image_height = m_size.y % m_imageSize.y;
            if ( last_image_height == 0 )
            {
                last_image_height = m_imageSize.y;
            }

            // The partial sizes are converted to world units once and reused by the last column,
            // the last row and the corner.
            float last_image_width_world_units = m_worldUnitsPerScreenPixel * last_image_width;
            float last_image_height_world_units = m_worldUnitsPerScreenPixel * last_image_height;

            // the last column contains a partial image, so do it
            // for all the rows except for the last one
            for ( int row = 0; row < num_rows - 1; ++row )
            {
                // The last column spans the same full-height rows as the interior, so only its
                // width differs.
                cur_y = row * -image_height;

                vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( cur_x + last_image_width_world_units, cur_y, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - image_height, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( cur_x + last_image_width_world_units, cur_y - image_height, 0 );

                // Last-column UVs keep the full V range but span only last_image_width /
                // texture_size.x from xMin, so the cut-off column shows the left part of the
                // image.
                uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                
                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }

            // the last row is all new verts
            cur_y = ( num_rows - 1 ) * -image_height;

            // do all the columns except for the last one
            for ( int col = 0; col < num_columns - 1; ++col )
            {
                // The last row reuses the interior column positions, with its height reduced to
                // the remainder.
                cur_x = col * image_width;

                vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( cur_x + image_width, cur_y, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - last_image_height_world_units, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( cur_x + image_width, cur_y - last_image_height_world_units, 0 );

                uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                // Last-row UVs keep the full U range but stop last_image_height / texture_size.y
                // below yMax, showing the top part of the image.
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );

                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }

            // last set of verts/tris
            cur_x = ( num_columns - 1 ) * image_width;

            // The corner is cut on both axes, so it ends exactly at (w, -h).
            vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
            vertices[ cur_vert + 1 ] = new Vector3( cur_x + last_image_width_world_units, cur_y, 0 );
            vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - last_image_height_world_units, 0 );
            vertices[ cur_vert + 3 ] = new Vector3( cur_x + last_image_width_world_units, cur_y - last_image_height_world_units, 0 );

            // The corner's UVs start at the region's top-left and shrink on both axes, showing the
            // image's top-left part.
            uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
            uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
            uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
            uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - last_image_height / texture_size.y );

            triangles[ cur_triangle + 0 ] = cur_vert;
            triangles[ cur_triangle + 1 ] = cur_vert + 1;
            triangles[ cur_triangle + 2 ] = cur_vert + 2;
            triangles[ cur_triangle + 3 ] = cur_vert + 2;
            triangles[ cur_triangle + 4 ] = cur_vert + 1;
            triangles[ cur_triangle + 5 ] = cur_vert + 3;
            
            m_mesh.vertices = vertices;
            m_mesh.uv = uvs;
            m_mesh.triangles = triangles;
        }

        else if ( m_tilingModeU == TilingMode.Repeat && m_tilingModeV == TilingMode.Mirror )
        {
            // Repeat across, mirror down. The grid layout matches the repeat/repeat branch, with
            // the tile counts recovered by halving the per-axis vertex counts. Row parity decides
            // whether a tile is upside down, and columns never flip.
            int num_horizontal_verts = Mathf.CeilToInt( m_size.x / m_imageSize.x ) * 2;
            int num_vertical_verts = Mathf.CeilToInt( m_size.y / m_imageSize.y ) * 2;
            vertices = new Vector3[ num_horizontal_verts * num_vertical_verts ];
            Vector2[] uvs = new Vector2[ vertices.Length ];

            // Halving gives back the CeilToInt tile counts, for example 8 horizontal vertices
            // becoming 4 columns.
            int num_columns = num_horizontal_verts / 2;
            int num_rows = num_vertical_verts / 2;
            int[] triangles = new int[ num_columns * num_rows * 6 ];

            int cur_vert = 0;
            int cur_triangle = 0;
            float image_width = m_worldUnitsPerScreenPixel * m_imageSize.x;
            float image_height = m_worldUnitsPerScreenPixel * m_imageSize.y;
            float cur_x, cur_y;

            // first do all the rows except for the last one
            for ( int row = 0; row < num_rows - 1; ++row )
            {
                cur_y = row * -image_height;

                // each row, do all the columns except for the last one
                for ( int col = 0; col < num_columns - 1; ++col )
                {
                    cur_x = col * image_width;
                    
                    vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                    vertices[ cur_vert + 1 ] = new Vector3( cur_x + image_width, cur_y, 0 );
                    vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - image_height, 0 );
                    vertices[ cur_vert + 3 ] = new Vector3( cur_x + image_width, cur_y - image_height, 0 );

                    // Odd rows swap yMin and yMax. The flip depends only on the row, so every tile
                    // in a row has the same orientation.
                    if ( row % 2 == 0 )
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    }
                    else
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    }
                    
                    triangles[ cur_triangle + 0 ] = cur_vert;
                    triangles[ cur_triangle + 1 ] = cur_vert + 1;
                    triangles[ cur_triangle + 2 ] = cur_vert + 2;
                    triangles[ cur_triangle + 3 ] = cur_vert + 2;
                    triangles[ cur_triangle + 4 ] = cur_vert + 1;
                    triangles[ cur_triangle + 5 ] = cur_vert + 3;

                    cur_vert += 4;
                    cur_triangle += 6;
                }
            }

            // The last column's left edge and the last row's top, with the same roles as in the
            // repeat/repeat branch.
            cur_x = ( num_columns - 1 ) * image_width;
            cur_y = ( num_rows - 1 ) * -image_height;

            float last_image_width = m_size.x % m_imageSize.x;
            if ( last_image_width == 0 )
            {
                last_image_width = m_imageSize.x;
            }

            float last_image_height = m_size.y % m_imageSize.y;
            if ( last_image_height == 0 )
            {
                last_image_height = m_imageSize.y;
            }

            float last_image_width_world_units = m_worldUnitsPerScreenPixel * last_image_width;
            float last_image_height_world_units = m_worldUnitsPerScreenPixel * last_image_height;

            // the last column contains a partial image, so do it
            // for all the rows except for the last one
            for ( int row = 0; row < num_rows - 1; ++row )
            {
                cur_y = row * -image_height;

                vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( cur_x + last_image_width_world_units, cur_y, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - image_height, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( cur_x + last_image_width_world_units, cur_y - image_height, 0 );


                // The last column follows the same row parity as the full tiles in each row. Only
                // its U span is shortened.
                if ( row % 2 == 0 )
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                }
                else
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                }

                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }

            // the last row is all new verts
            cur_y = ( num_rows - 1 ) * -image_height;

            // do all the columns except for the last one
            for ( int col = 0; col < num_columns - 1; ++col )
            {
                cur_x = col * image_width;

                vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( cur_x + image_width, cur_y, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - last_image_height_world_units, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( cur_x + image_width, cur_y - last_image_height_world_units, 0 );
                
                // The last row's parity is fixed, so every column gets the same result. An even
                // last row takes the upright slice below yMax, and an odd one takes the flipped
                // slice above yMin.
                if ( ( num_rows - 1 ) % 2 == 0 )
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                }
                else
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + last_image_height / texture_size.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + last_image_height / texture_size.y );
                }

                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }
            
            // last set of verts/tris
            cur_x = ( num_columns - 1 ) * image_width;
            vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
            vertices[ cur_vert + 1 ] = new Vector3( cur_x + last_image_width_world_units, cur_y, 0 );
            vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - last_image_height_world_units, 0 );
            vertices[ cur_vert + 3 ] = new Vector3( cur_x + last_image_width_world_units, cur_y - last_image_height_world_units, 0 );

            // An odd num_rows means the last row's index is even, which matches the upright case
            // in the loops above. The corner is then cut on both axes from the edges that this row
            // parity selects.
            if ( num_rows % 2 == 1 )
            {
                uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - last_image_height / texture_size.y );
            }
            else
            {
                uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + last_image_height / texture_size.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + last_image_height / texture_size.y );
            }

            triangles[ cur_triangle + 0 ] = cur_vert;
            triangles[ cur_triangle + 1 ] = cur_vert + 1;
            triangles[ cur_triangle + 2 ] = cur_vert + 2;
            triangles[ cur_triangle + 3 ] = cur_vert + 2;
            triangles[ cur_triangle + 4 ] = cur_vert + 1;
            triangles[ cur_triangle + 5 ] = cur_vert + 3;
            
            m_mesh.vertices = vertices;
            m_mesh.uv = uvs;
            m_mesh.triangles = triangles;
        }

        else if ( m_tilingModeU == TilingMode.Mirror && m_tilingModeV == TilingMode.Mirror )
        {
            // Mirror on both axes. Each tile flips horizontally when its column is odd and
            // vertically when its row is odd, so any 2 by 2 block of tiles shows the image in four
            // reflections meeting at their shared corner.
            int num_horizontal_verts = Mathf.CeilToInt( m_size.x / m_imageSize.x ) * 2;
            int num_vertical_verts = Mathf.CeilToInt( m_size.y / m_imageSize.y ) * 2;
            vertices = new Vector3[ num_horizontal_verts * num_vertical_verts ];
            Vector2[] uvs = new Vector2[ vertices.Length ];

            int num_columns = num_horizontal_verts / 2;
            int num_rows = num_vertical_verts / 2;
            int[] triangles = new int[ num_columns * num_rows * 6 ];

            int cur_vert = 0;
            int cur_triangle = 0;
            float image_width = m_worldUnitsPerScreenPixel * m_imageSize.x;
            float image_height = m_worldUnitsPerScreenPixel * m_imageSize.y;
            float cur_x, cur_y;

            // first do all the rows except for the last one
            for ( int row = 0; row < num_rows - 1; ++row )
            {
                cur_y = row * -image_height;

                // each row, do all the columns except for the last one
                for ( int col = 0; col < num_columns - 1; ++col )
                {
                    cur_x = col * image_width;

                    vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                    vertices[ cur_vert + 1 ] = new Vector3( cur_x + image_width, cur_y, 0 );
                    vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - image_height, 0 );
                    vertices[ cur_vert + 3 ] = new Vector3( cur_x + image_width, cur_y - image_height, 0 );

                    // Four cases come from row and column parity. For example, row 1 and column 1
                    // swap both xMin/xMax and yMin/yMax, so that tile is mirrored and upside down.
                    if ( row % 2 == 0 )
                    {
                        if ( col % 2 == 0 )
                        {
                            uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                            uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                            uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                            uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        }
                        else
                        {
                            uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                            uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                            uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                            uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        }
                    }
                    else
                    {
                        if ( col % 2 == 0 )
                        {
                            uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                            uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                            uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                            uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        }
                        else
                        {
                            uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                            uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                            uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                            uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        }
                    }

                    triangles[ cur_triangle + 0 ] = cur_vert;
                    triangles[ cur_triangle + 1 ] = cur_vert + 1;
                    triangles[ cur_triangle + 2 ] = cur_vert + 2;
                    triangles[ cur_triangle + 3 ] = cur_vert + 2;
                    triangles[ cur_triangle + 4 ] = cur_vert + 1;
                    triangles[ cur_triangle + 5 ] = cur_vert + 3;

                    cur_vert += 4;
                    cur_triangle += 6;
                }
            }

            // The last column's left edge and the last row's top. The corner pass recomputes cur_x
            // after the last-row loop changes it.
            cur_x = ( num_columns - 1 ) * image_width;
            cur_y = ( num_rows - 1 ) * -image_height;

            float last_image_width = m_size.x % m_imageSize.x;
            if ( last_image_width == 0 )
            {
                last_image_width = m_imageSize.x;
            }

            float last_image_height = m_size.y % m_imageSize.y;
            if ( last_image_height == 0 )
            {
                last_image_height = m_imageSize.y;
            }

            float last_image_width_world_units = m_worldUnitsPerScreenPixel * last_image_width;
            float last_image_height_world_units = m_worldUnitsPerScreenPixel * last_image_height;

            // the last column contains a partial image, so do it
            // for all the rows except for the last one
            for ( int row = 0; row < num_rows - 1; ++row )
            {
                cur_y = row * -image_height;

                vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( cur_x + last_image_width_world_units, cur_y, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - image_height, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( cur_x + last_image_width_world_units, cur_y - image_height, 0 );

                // The last column's index fixes its horizontal parity for every row. When that
                // index is odd, the U span starts at xMax and runs left by last_image_width /
                // texture_size.x, so the slice touching the seam is shown.
                int col = num_columns - 1;
                if ( row % 2 == 0 )
                {
                    if ( col % 2 == 0 )
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                    }
                    else
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                    }
                }
                else
                {
                    if ( col % 2 == 0 )
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                    }
                    else
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                    }
                }
                
                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }

            // the last row is all new verts
            cur_y = ( num_rows - 1 ) * -image_height;

            // do all the columns except for the last one
            for ( int col = 0; col < num_columns - 1; ++col )
            {
                cur_x = col * image_width;

                vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( cur_x + image_width, cur_y, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - last_image_height_world_units, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( cur_x + image_width, cur_y - last_image_height_world_units, 0 );

                // In the same way, the last row's index fixes the vertical parity. An odd last row
                // starts at yMin and rises by last_image_height / texture_size.y.
                int row = num_rows - 1;
                if ( row % 2 == 0 )
                {
                    if ( col % 2 == 0 )
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                    }
                    else
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                    }
                }
                else
                {
                    if ( col % 2 == 0 )
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + last_image_height / texture_size.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + last_image_height / texture_size.y );
                    }
                    else
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + last_image_height / texture_size.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + last_image_height / texture_size.y );
                    }
                }

                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }

            // last set of verts/tris
            cur_x = ( num_columns - 1 ) * image_width;

            vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
            vertices[ cur_vert + 1 ] = new Vector3( cur_x + last_image_width_world_units, cur_y, 0 );
            vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - last_image_height_world_units, 0 );
            vertices[ cur_vert + 3 ] = new Vector3( cur_x + last_image_width_world_units, cur_y - last_image_height_world_units, 0 );

            // The corner combines both fixed parities. For example, with 4 columns and 3 rows,
            // lastCol 3 is odd and lastRow 2 is even, so the corner is mirrored horizontally but
            // upright, running left from xMax and down from yMax.
            int lastRow = num_rows - 1;
            int lastCol = num_columns - 1;
            if ( lastRow % 2 == 0 )
            {
                if ( lastCol % 2 == 0 )
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - last_image_height / texture_size.y );
                }
                else
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMax - last_image_height / texture_size.y );
                }
            }
            else
            {
                if ( lastCol % 2 == 0 )
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + last_image_height / texture_size.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + last_image_height / texture_size.y );
                }
                else
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + last_image_height / texture_size.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMin + last_image_height / texture_size.y );
                }
            }

            triangles[ cur_triangle + 0 ] = cur_vert;
            triangles[ cur_triangle + 1 ] = cur_vert + 1;
            triangles[ cur_triangle + 2 ] = cur_vert + 2;
            triangles[ cur_triangle + 3 ] = cur_vert + 2;
            triangles[ cur_triangle + 4 ] = cur_vert + 1;
            triangles[ cur_triangle + 5 ] = cur_vert + 3;

            m_mesh.vertices = vertices;
            m_mesh.uv = uvs;
            m_mesh.triangles = triangles;
        }

        else if ( m_tilingModeU == TilingMode.Mirror && m_tilingModeV == TilingMode.Repeat )
        {
            // Mirror across, repeat down. The grid layout is the same, but only column parity
            // chooses orientation, and every row restarts the image upright from yMax.
            int num_horizontal_verts = Mathf.CeilToInt( m_size.x / m_imageSize.x ) * 2;
            int num_vertical_verts = Mathf.CeilToInt( m_size.y / m_imageSize.y ) * 2;
            vertices = new Vector3[ num_horizontal_verts * num_vertical_verts ];
            Vector2[] uvs = new Vector2[ vertices.Length ];

            int num_columns = num_horizontal_verts / 2;
            int num_rows = num_vertical_verts / 2;
            int[] triangles = new int[ num_columns * num_rows * 6 ];

            int cur_vert = 0;
            int cur_triangle = 0;
            float image_width = m_worldUnitsPerScreenPixel * m_imageSize.x;
            float image_height = m_worldUnitsPerScreenPixel * m_imageSize.y;
            float cur_x, cur_y;

            // first do all the rows except for the last one
            for ( int row = 0; row < num_rows - 1; ++row )
            {
                cur_y = row * -image_height;

                // each row, do all the columns except for the last one
                for ( int col = 0; col < num_columns - 1; ++col )
                {
                    cur_x = col * image_width;

                    vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                    vertices[ cur_vert + 1 ] = new Vector3( cur_x + image_width, cur_y, 0 );
                    vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - image_height, 0 );
                    vertices[ cur_vert + 3 ] = new Vector3( cur_x + image_width, cur_y - image_height, 0 );
                    
                    // Odd columns swap xMin and xMax. Rows have no effect on the UVs in this mode.
                    if ( col % 2 == 0 )
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    }
                    else
                    {
                        uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                        uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                        uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    }
                    
                    triangles[ cur_triangle + 0 ] = cur_vert;
                    triangles[ cur_triangle + 1 ] = cur_vert + 1;
                    triangles[ cur_triangle + 2 ] = cur_vert + 2;
                    triangles[ cur_triangle + 3 ] = cur_vert + 2;
                    triangles[ cur_triangle + 4 ] = cur_vert + 1;
                    triangles[ cur_triangle + 5 ] = cur_vert + 3;

                    cur_vert += 4;
                    cur_triangle += 6;
                }
            }

            cur_x = ( num_columns - 1 ) * image_width;
            cur_y = ( num_rows - 1 ) * -image_height;

            float last_image_width = m_size.x % m_imageSize.x;
            if ( last_image_width == 0 )
            {
                last_image_width = m_imageSize.x;
            }

            float last_image_height = m_size.y % m_imageSize.y;
            if ( last_image_height == 0 )
            {
                last_image_height = m_imageSize.y;
            }

            float last_image_width_world_units = m_worldUnitsPerScreenPixel * last_image_width;
            float last_image_height_world_units = m_worldUnitsPerScreenPixel * last_image_height;

            // the last column contains a partial image, so do it
            // for all the rows except for the last one
            for ( int row = 0; row < num_rows - 1; ++row )
            {
                cur_y = row * -image_height;

                vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( cur_x + last_image_width_world_units, cur_y, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - image_height, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( cur_x + last_image_width_world_units, cur_y - image_height, 0 );

                // The last column's parity is the same for every row, because its index never
                // changes.
                int col = num_columns - 1;
                if ( col % 2 == 0 )
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                }
                else
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMin + half_pixel_offset.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMin + half_pixel_offset.y );
                }

                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }

            // the last row is all new verts
            cur_y = ( num_rows - 1 ) * -image_height;

            // do all the columns except for the last one
            for ( int col = 0; col < num_columns - 1; ++col )
            {
                cur_x = col * image_width;

                vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
                vertices[ cur_vert + 1 ] = new Vector3( cur_x + image_width, cur_y, 0 );
                vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - last_image_height_world_units, 0 );
                vertices[ cur_vert + 3 ] = new Vector3( cur_x + image_width, cur_y - last_image_height_world_units, 0 );

                // Last-row tiles keep the column-based flip and cut V below yMax to the remainder
                // height.
                if ( col % 2 == 0 )
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                }
                else
                {
                    uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                    uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                    uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                }

                triangles[ cur_triangle + 0 ] = cur_vert;
                triangles[ cur_triangle + 1 ] = cur_vert + 1;
                triangles[ cur_triangle + 2 ] = cur_vert + 2;
                triangles[ cur_triangle + 3 ] = cur_vert + 2;
                triangles[ cur_triangle + 4 ] = cur_vert + 1;
                triangles[ cur_triangle + 5 ] = cur_vert + 3;

                cur_vert += 4;
                cur_triangle += 6;
            }

            // last set of verts/tris
            cur_x = ( num_columns - 1 ) * image_width;
            vertices[ cur_vert ] = new Vector3( cur_x, cur_y, 0 );
            vertices[ cur_vert + 1 ] = new Vector3( cur_x + last_image_width_world_units, cur_y, 0 );
            vertices[ cur_vert + 2 ] = new Vector3( cur_x, cur_y - last_image_height_world_units, 0 );
            vertices[ cur_vert + 3 ] = new Vector3( cur_x + last_image_width_world_units, cur_y - last_image_height_world_units, 0 );

            // The corner takes its horizontal orientation from the last column's parity, and its
            // vertical slice always from the top of the image.
            int lastCol = num_columns - 1;
            if ( lastCol % 2 == 0 )
            {
                uvs[ cur_vert ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMin + half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMin + last_image_width / texture_size.x, m_uvRect.yMax - last_image_height / texture_size.y );
            }
            else
            {
                uvs[ cur_vert ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 1 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMax - half_pixel_offset.y );
                uvs[ cur_vert + 2 ] = new Vector2( m_uvRect.xMax - half_pixel_offset.x, m_uvRect.yMax - last_image_height / texture_size.y );
                uvs[ cur_vert + 3 ] = new Vector2( m_uvRect.xMax - last_image_width / texture_size.x, m_uvRect.yMax - last_image_height / texture_size.y );
            }


            triangles[ cur_triangle + 0 ] = cur_vert;
            triangles[ cur_triangle + 1 ] = cur_vert + 1;
            triangles[ cur_triangle + 2 ] = cur_vert + 2;
            triangles[ cur_triangle + 3 ] = cur_vert + 2;
            triangles[ cur_triangle + 4 ] = cur_vert + 1;
            triangles[ cur_triangle + 5 ] = cur_vert + 3;

            m_mesh.vertices = vertices;
            m_mesh.uv = uvs;
            m_mesh.triangles = triangles;
        }

        // Colors are filled after whichever branch ran, one per vertex in the same order, using
        // the local positions GetColor expects. The early return above skips this step and leaves
        // the mesh empty.
        Color[] colors = new Color[ vertices.Length ];
        for ( int i = 0; i < m_mesh.vertices.Length; ++i )
        {
            colors[ i ] = GetColor( vertices[ i ] );
        }

        // Assigned after the vertices so the color array matches the vertex count the mesh now
        // holds.
        m_mesh.colors = colors;
    }

    /// <summary>
    /// Returns true only when both arrays have the same length and the same elements in order,
    /// compared with Color's equality operator. Two empty arrays compare equal, and any length
    /// difference returns false without looking at the elements.
    /// </summary>
    private bool ColorArrayEq( Color[] c1, Color[] c2 )
    {
        if ( c1.Length == c2.Length )
        {
            for ( int i = 0; i < c1.Length; ++i )
            {
                if ( c1[ i ] != c2[ i ] )
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Polls the watched fields once per frame, because plain public fields give no notice when
    /// they change. Each differing field refreshes its cached copy and marks the sprite dirty.
    /// After all the checks, a dirty sprite is rebuilt once by UpdateMesh no matter how many fields
    /// changed, and the flag is cleared. A CalcSize call made since the last frame is picked up
    /// here too. m_uvRect and m_imageSize are not watched, so SetUVs rebuilds the mesh itself.
    /// </summary>
    private void Update()
    {
        if ( m_oldSize != m_size )
        {
            m_oldSize = m_size;
            m_isDirty = true;
        }

        if ( m_oldTilingModeU != m_tilingModeU )
        {
            m_oldTilingModeU = m_tilingModeU;
            m_isDirty = true;
        }

        if ( m_oldTilingModeV != m_tilingModeV )
        {
            m_oldTilingModeV = m_tilingModeV;
            m_isDirty = true;
        }

        if ( m_oldColor != m_color )
        {
            m_oldColor = m_color;
            m_isDirty = true;
        }

        if ( !ColorArrayEq( m_oldHorizontalColors, m_horizontalColors ) )
        {
            // The cache holds a clone rather than the same array, so edits made in place to
            // m_horizontalColors still show up as differences on the next frame. If the cache
            // shared the reference, the comparison would always succeed.
            m_oldHorizontalColors = m_horizontalColors.Clone() as Color[];
            m_isDirty = true;
        }

        if ( !ColorArrayEq( m_oldVerticalColors, m_verticalColors ) )
        {
            // Cloned for the same reason as the horizontal stops.
            m_oldVerticalColors = m_verticalColors.Clone() as Color[];
            m_isDirty = true;
        }

        // Rebuilding here, after all the checks, folds several changes made in the same frame into
        // a single UpdateMesh call.
        if ( m_isDirty )
        {
            UpdateMesh();
            m_isDirty = false;
        }
    }

    ////////////////////////////////////////////////
    /// MWGUIElement
    ////////////////////////////////////////////////
    public override void CalcSize()
    {
        // Defers the rebuild to the next Update instead of rebuilding immediately.
        m_isDirty = true;
    }

    ////////////////////////////////////////////////
    /// ISpriteAggregator
    ////////////////////////////////////////////////
    public void Aggregate( PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid )
    {
    }

    /// <summary>
    /// Returns a new one-element array holding m_image on each access.
    /// </summary>
    public Texture2D[] SourceTextures
    {
        get { return new Texture2D[] { m_image }; }
    }

    /// <summary>
    /// Returns a new one-element array on each access, wrapping the same m_frame instance that
    /// DefaultFrame returns.
    /// </summary>
    public CSpriteFrame[] SpriteFrames
    {
        get { return new CSpriteFrame[] { m_frame }; }
    }

    /// <summary>
    /// Always reports an empty error string and returns the renderer's shared material. Changes
    /// made through that material affect every renderer that shares it.
    /// </summary>
    public Material GetPackedMaterial( out string errString )
    {
        errString = string.Empty;

        return renderer.sharedMaterial;
    }

    public CSpriteFrame DefaultFrame
    {
        get { return m_frame; }
    }

    /// <summary>
    /// Records the texture region to draw and derives the full tile size in pixels from it. For
    /// example, a region 0.25 by 0.5 on a 512 by 256 texture gives m_imageSize 128 by 128. The mesh
    /// is rebuilt immediately only in play mode; outside play mode the region and tile size are
    /// only stored for later builds.
    /// </summary>
    public void SetUVs( Rect uvs )
    {
        m_uvRect = uvs;

        // Skipped when the material has no main texture, in which case the previous m_imageSize is
        // kept.
        if ( renderer.sharedMaterial.mainTexture != null )
        {
            m_imageSize = new Vector2( uvs.width * renderer.sharedMaterial.mainTexture.width, uvs.height * renderer.sharedMaterial.mainTexture.height );
        }

        if ( Application.isPlaying )
        {
            // Rebuilds straight away because Update does not watch m_uvRect or m_imageSize, so a
            // region change would otherwise not appear.
            UpdateMesh();
        }
    }

    /// <summary>
    /// Exposes m_doNotTrimImages through the aggregator interface.
    /// </summary>
    public bool DoNotTrimImages
    {
        get { return m_doNotTrimImages; }
        set { m_doNotTrimImages = value; }
    }

    /// <summary>
    /// Lets the base class react to the move first, then rebuilds the mesh at once instead of
    /// waiting for Update.
    /// </summary>
    public override void OnReposition()
    {
        base.OnReposition();

        UpdateMesh();
    }

    /// <summary>
    /// An explicit interface implementation, so the aggregator interface can reach this component's
    /// GameObject.
    /// </summary>
    GameObject ISpriteAggregator.gameObject
    {
        get
        {
            return gameObject;
        }
    }
}
