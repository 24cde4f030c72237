/*
 * Shows one named icon from a shared packed-sprite library by turning the first frame of that
 * icon's animation into a pixel rectangle on this sprite's texture. Each library prefab is
 * instantiated once, kept inactive under the GUI manager, and shared through the static map by
 * every icon sprite that names the same prefab. SetIcon runs Awake itself when the sprite is not
 * yet awake, so the library is resolved before the lookup.
 */
using UnityEngine;
using System.Collections.Generic;


public class MWIconSprite : MWSimpleSprite {
    public PackedSprite m_iconLibPrefab;
    private PackedSprite m_iconLib;
    /// <summary>
    /// Keyed by prefab and static, so one library copy serves every instance for as long as the
    /// process runs.
    /// </summary>
    public static Dictionary<PackedSprite, PackedSprite> m_libMap = new Dictionary<PackedSprite, PackedSprite>();
    private string m_currentIcon;
    protected override void Awake() {
		if (Application.isPlaying == false)
		{
			return;
		}
		base.Awake();
		
        if (!m_libMap.ContainsKey(m_iconLibPrefab))
        {
            m_iconLib = Object.Instantiate(m_iconLibPrefab) as PackedSprite;
            m_iconLib.transform.parent = Globals.Instance.GUIManagerMobile.transform;
            m_iconLib.gameObject.active = false;
            m_libMap[m_iconLibPrefab] = m_iconLib;
        }
        else
        {
            m_iconLib = m_libMap[m_iconLibPrefab];
        }
    }
    protected override void Start() {
        base.Start();
    }

    public void SetIcon(string name)
    {
        if (m_awake == false)
        {
            Awake();
        }

        if (m_currentIcon != name)
        {
            UVAnimation anim = m_iconLib.GetAnim(name);
            if (anim != null)
            {
                if (anim.GetFrameCount()==0)
                {
                    Debug.LogError("framecount == 0:"+name);
                    return;
                }
                SPRITE_FRAME frame = anim.GetFrame(0);

                if (renderer.sharedMaterial.mainTexture != null)
                {
                    Vector2 gpSize = new Vector2(renderer.sharedMaterial.mainTexture.width, renderer.sharedMaterial.mainTexture.height);
                    m_uvRect.xMin = gpSize.x * frame.uvs.xMin;
                    m_uvRect.xMax = gpSize.x * frame.uvs.xMax;
                    // UVs count up from the bottom while the pixel rect counts down from the top,
                    // so y is flipped: on a 512x256 texture, uvs y 0.5..0.75 give yMin 256*0.25 =
                    // 64 and yMax 256*0.5 = 128.
                    m_uvRect.yMin = gpSize.y * (1.0f - frame.uvs.yMax);
                    m_uvRect.yMax = gpSize.y * (1.0f -frame.uvs.yMin);
                    m_isDirty = true;
                }
                // Stored only when the animation exists, so a bad name is looked up again on the
                // next call; with no main texture the name is stored but the rect keeps its old
                // values.
                m_currentIcon = name;
            }
            else
            {
                Debug.LogWarning("invalid icon name: " + name);
            }
        }
    }

    public string IconName
    {
        get
        {
            return m_currentIcon;
        }
        set
        {
            SetIcon(value);
        }
    }

    public void Hide(bool hide)
    {
        renderer.enabled = !hide;
    }
}
