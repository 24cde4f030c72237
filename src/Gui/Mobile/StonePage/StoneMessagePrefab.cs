/*
 * Read-only card showing a stone's table data before the player owns it: the name coloured by
 * quality, experience as 0 against the amount needed, one attribute line, and the icon. Awake
 * finds the child labels and creates a private icon instance under bg0, so SetData works only
 * after Awake has run.
 */
using UnityEngine;

public class StoneMessagePrefab : MonoBehaviour
{
    public PackedSprite m_iconPrefab;

    private SpriteText m_nameT;       // 名字
    private SpriteText m_text0T;
    private SpriteText m_text1T;      // 经验
    private SpriteText m_text2T;      // 属性

    private PackedSprite m_iconT;     // 图标

    // Use this for initialization
    void Awake()
    {
        m_nameT = transform.Find("name").GetComponent<SpriteText>();
        m_text0T = transform.Find("text0").GetComponent<SpriteText>();
        m_text1T = transform.Find("text1").GetComponent<SpriteText>();
        m_text2T = transform.Find("text2").GetComponent<SpriteText>();

        m_iconT = GameObject.Instantiate(m_iconPrefab) as PackedSprite;
        m_iconT.transform.parent = transform.Find("bg0");
        m_iconT.transform.localPosition = new Vector3(0, 0, -0.1f);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetData(StoneData data)
    {
        m_nameT.Text = MWGUIStringUtility.GetColorByStoneQuality((int)data.m_quality) + data.m_name;
        m_text0T.Text = GUIColors.C1 + "经验";
        m_text1T.Text = string.Format("{0}{1}/{2}", GUIColors.C1, 0, data.m_needExp);
        string attr = string.Empty;
        // Only one attribute line is shown: the first attribute when it is valid, otherwise the
        // second. Values are the base amounts, not multiplied by level.
        if (data.m_attrType1 != ixtador.Enums.AttrType.INVALID)
        {
            attr = MWGUIStringUtility.DES_OF_TYPE[(int)data.m_attrType1] + " +" + MWGUIStringUtility.GetValueOfType((int)data.m_attrType1, data.m_attrValue1);
        }
        else
        {
            attr = MWGUIStringUtility.DES_OF_TYPE[(int)data.m_attrType2] + " +" + MWGUIStringUtility.GetValueOfType((int)data.m_attrType2, data.m_attrValue2);
        }
        m_text2T.Text = string.Format("{0}{1}", GUIColors.C1, attr);

        m_iconT.PlayAnim(data.m_icon);
    }

}
