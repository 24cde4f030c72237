/*
 * Shows one VIP level entry: a level badge, a heading line and a list of texts below it. Awake
 * clones m_itmPrefab under this item at a fixed offset and keeps its AutoTextListPrefab, so the
 * prefab must carry that component. SetData then fills the badge, the heading and the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MWGridListItem_Item3 : MWGridListItem
{
    public GameObject m_itmPrefab;

    private AutoTextListPrefab m_textList;

    private PackedSprite m_vipIcon;

    private SpriteText m_messText;

    protected override void Awake()
    {
        base.Awake();
        

        var trans = GameObject.Instantiate(m_itmPrefab) as GameObject;

        trans.transform.parent = base.transform;
        trans.transform.localPosition = new Vector3(0,-82,-0.1f);
        m_textList = trans.GetComponent<AutoTextListPrefab>();


        m_vipIcon = base.transform.Find("vipIcon").GetComponent<PackedSprite>();
        m_messText = base.transform.Find("messText").GetComponent<SpriteText>();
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
        // Layout: 0 is the list of strings for the text list, and 1 is the VIP level.
        var txts = (List<string>)data[0];
        var vipLv = (int)data[1];

        // The badge animation is named by the level number, so level 3 plays "3".
        m_vipIcon.PlayAnim(vipLv.ToString());
        m_messText.Text = string.Format("{0}升级为VIP{1}，可增加以下权限",GUIColors.C1,vipLv);
        m_textList.UpdateTextList(txts, 1f, GUIColors.C1);
    }

    public override void OnSelect()
    {
        base.OnSelect();
    }

    public override void OnDeselect()
    {
        base.OnDeselect();
    }

    public override UnityEngine.Rect ClippingRect
    {
        set
        {
            Rect3D r = new Rect3D(value);
            m_messText.ClippingRect = r;
            m_textList.ClippingRect = value;
            m_vipIcon.ClippingRect = r;
        }
    }
}
