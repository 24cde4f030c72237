/*
 * Shows one entry in a server list. SetData unpacks the server id, a select callback, five status
 * flags and the label text, then clones at most one status badge from m_serverHint under the
 * "serverHint" child. Selecting the row passes the server id to the callback and shows the
 * highlight, and deselecting hides it again.
 */
using System;
using UnityEngine;
using ixtador;

public class MWGridListItem_RoleServer : MWGridListItem
{
    private PackedSprite m_bg;
    private PackedSprite m_selectBg;
    private SpriteText m_text;
    private PackedSprite m_pSprite;

    Action<int> m_callBack;
    private int m_serverID;
    private bool m_bNew;
    private bool m_bFull;
    private bool m_bMantain;
    private bool m_bHot;
    private bool m_bRecommend;

    /// <summary>
    /// Badge prefabs are read by fixed index: 0 full, 1 hot, 2 new, 3 recommended, 4 maintenance.
    /// All five slots must be filled in the inspector.
    /// </summary>
    public PackedSprite[] m_serverHint = new PackedSprite[5];
    protected override void Awake()
    {
        base.Awake();
        m_bg = transform.Find("bg").GetComponent<PackedSprite>();
        m_selectBg = transform.Find("select").GetComponent<PackedSprite>();
        m_text = transform.Find("text").GetComponent<SpriteText>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void SetData(object[] data)
    {
        // Expected layout: [0] server id, [1] Action<int>, [2] full, [3] new, [4] maintenance, [5]
        // hot, [6] recommended, [7] label text.
        m_serverID = (int)data[0];
        m_callBack = (Action<int>)data[1];

        m_bFull = (bool)data[2];
        m_bNew = (bool)data[3];
        m_bMantain = (bool)data[4];
        m_bHot = (bool)data[5];
        m_bRecommend = (bool)data[6];

        m_text.Text = (string)data[7];

        // Rows can be refilled, so the old badge is destroyed before a new one is chosen.
        if (m_pSprite != null)
        {
            GameObject.Destroy(m_pSprite.gameObject);
            m_pSprite = null;
        }

        // Only the first true flag wins, in this order: maintenance, full, new, hot, recommended.
        // A server flagged both full and new shows only badge 0, and one with no flags shows no
        // badge.
        if (m_bMantain)
        {
            m_pSprite = Instantiate(m_serverHint[4]) as PackedSprite;
        }
        else if (m_bFull)
        {
            m_pSprite = Instantiate(m_serverHint[0]) as PackedSprite;
        }
        else if (m_bNew)
        {
            m_pSprite = Instantiate(m_serverHint[2]) as PackedSprite;
        }
        else if (m_bHot)
        {
            m_pSprite = Instantiate(m_serverHint[1]) as PackedSprite;
        }
        else if (m_bRecommend)
        {
            m_pSprite = Instantiate(m_serverHint[3]) as PackedSprite;
        }

        if (m_pSprite != null)
        {
            m_pSprite.transform.parent = transform.Find("serverHint");
            m_pSprite.transform.localPosition = Vector3.zero;
        }

        // Freshly filled rows always start unselected.
        m_selectBg.Hide(true);
    }

    public override Rect ClippingRect
    {
        set
        {
            Rect3D clip = new Rect3D(value);
            m_bg.ClippingRect = clip;
            m_selectBg.ClippingRect = clip;
            m_text.ClippingRect = clip;
            if (m_pSprite != null)
            {
                m_pSprite.ClippingRect = clip;
            }
        }
    }

    public override void OnSelect()
    {
        base.OnSelect();
        // Uses the callback stored by SetData, so selecting a row before it has data throws.
        m_callBack(m_serverID);
        m_selectBg.Hide(false);
    }
    public override void OnDeselect()
    {
        base.OnDeselect();
        m_selectBg.Hide(true);
    }
}
