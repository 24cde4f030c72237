/*
 * Grid cell showing a pet's icon, its name with level, and its experience toward the next level.
 * SetData expects data[0] to be the PetInfo and data[1] an Action<PetInfo>, and selecting the cell
 * calls that action with the pet.
 */
using UnityEngine;

public class MWGridListItem_AdventureItem : MWGridListItem
{

    public PackedSprite m_iconPrefab;
    PackedSprite m_bg;
    MWProgressBar m_bar;
    SpriteText m_expText;
    SpriteText m_text;
    PackedSprite m_icon;

    PetInfo m_nowPet;
    System.Action<PetInfo> m_callBack;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        // The child paths are fixed by the prefab. The icon is instantiated from m_iconPrefab once
        // per cell and kept across reuses.
        m_bg = transform.Find("expBar").GetComponent<PackedSprite>();
        m_bar = transform.Find("expBar/bar").GetComponent<MWProgressBar>();
        m_text = transform.Find("text").GetComponent<SpriteText>();
        m_expText = transform.Find("expBar/text").GetComponent<SpriteText>();

        m_icon = GameObject.Instantiate(m_iconPrefab) as PackedSprite;
        m_icon.transform.parent = this.transform;
        m_icon.transform.localPosition = new Vector3(0,0 ,-0.1f);
    }

    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void SetData(object[] data)
    {
        // A null entry leaves the previous contents showing, which matters because views are
        // reused from the pool.
        if (data[0] != null ){
            m_nowPet = (PetInfo)data[0];
            m_callBack = (System.Action<PetInfo>)data[1];

            m_icon.PlayAnim(m_nowPet.m_data.m_icon);
            m_text.Text = string.Format("{0}{1} LV{2}", GUIColors.C1, m_nowPet.m_data.m_name, m_nowPet.m_level);
            // Progress is experience over the amount needed for the next level. Example: 30 of 120
            // gives a bar value of 0.25 and the text 30/120.
            int needExp = Globals.Instance.ExpTable.GetNeedExp(m_nowPet.m_level + 1);
            m_bar.Value = (float)m_nowPet.m_exp / (float)needExp;

            m_expText.Text = GUIColors.C1 + m_nowPet.m_exp + "/" + needExp;

        }
    }

    public override Rect ClippingRect {
        set{
            // The sprites and texts take the rect as a Rect3D, while the bar's MWCommonPanel2
            // takes the plain Rect.
            Rect3D rc = new Rect3D(value);
            m_bg.ClippingRect = rc;
            m_bar.transform.GetComponent<MWCommonPanel2>().ClippingRect = value;
            m_text.ClippingRect = rc;
            m_expText.ClippingRect = rc;

            if (m_icon != null){
                m_icon.ClippingRect = rc;
            }
        }
    }

    public override void OnSelect()
    {
        base.OnSelect ();

        // MWGridList also calls OnSelect on each layout pass while this cell is the visible
        // selected one, so the callback can run more than once per selection.
        m_callBack.Invoke(m_nowPet);
    }

    public override void OnDeselect()
    {
        base.OnDeselect ();
    }
}
