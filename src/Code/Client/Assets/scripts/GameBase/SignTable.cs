/*
 * Holds one equipped sign's slot, position, ID and stored integer value, looks up its static
 * SignData through the global SignTable, and derives display values by dividing the stored integer
 * by the data's m_digit divisor. SignData is filled from one SignConfig row, and its name is
 * prefixed with a colour string chosen from its quality.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;


/// <summary>
/// 符印信息
/// </summary>
public class SignInfo
{
    public int m_slot;      // 符印栏位
    public int m_equipIndex; // 装备的位置
    public int m_signId;    // 符印ID        
    public SignData m_data; // 符印数据
    public int m_value;     // 属性值,包括百分比类型的
    public string m_digit1; // 显示的值

    public float m_digit2;  // 显示的值，不带百分比符号的


    public SignInfo()
    {

    }

    public SignInfo(int signId, int slot, int equipIndex, int value)
    {
        SetSignInfo(signId, slot, equipIndex, value);
    }


    /// <summary>
    /// Requires signId to exist in SignTable, since m_data is used right after the lookup. Example:
    /// value 1500 with m_digit 100 gives m_digit2 15, which GetValueOfType then formats for the
    /// attribute type.
    /// </summary>
    public void SetSignInfo(int signId, int slot, int equipIndex, int value)
    {
        m_signId = signId;
        m_equipIndex = equipIndex;
        m_slot = slot;
        m_value = value;
        m_data = Globals.Instance.SignTable.GetSignData(signId);
        m_digit2 = (float)value / m_data.m_digit;
        m_digit1 = MWGUIStringUtility.GetValueOfType((int)m_data.m_attrType, m_digit2);
    }
    /// <summary>
    /// Same derivation as SetSignInfo but from a server record; m_equipIndex is left as it was.
    /// </summary>
    public void Parse(ixtador.SignData info)
    {
        m_signId = info.signID;
        m_slot = info.slot;
        m_value = info.value;
        m_data = Globals.Instance.SignTable.GetSignData(m_signId);
        m_digit2 = (float)m_value / m_data.m_digit;
        m_digit1 = MWGUIStringUtility.GetValueOfType((int)m_data.m_attrType, m_digit2);
    }

    public List<ServerExtData> GetAttrs()
    {
        List<ServerExtData> attrs = new List<ServerExtData>();
        // An attribute type of -1 yields an empty list; otherwise exactly one entry carrying the
        // already scaled m_digit2.
        if (m_data.m_attrType != (Enums.AttrType)(-1))
        {
            attrs.Add(new ServerExtData((int)m_data.m_attrType, m_digit2));
        }

        return attrs;
    }
}

public class SignData
{
    public int m_id;
    public string m_name;
    public string m_icon;
    public int m_quality;
    public Enums.AttrType m_attrType; // 加成的属性类型
    public float m_minValue;          // 加成属性的最小值，有浮动范围
    public float m_maxValue;          // 加成属性的最大值，有浮动范围
    public int m_digit;               // 加成属性的位数
    public string m_des;              // 符印简介描述
    public int m_showSeq;             // 自动加点的顺序


    public SignData()
    {
    }
    public void Parse(SignConfig data)
    {
        m_id = data.id;
        m_icon = data.icon;
        m_quality = data.quality;
        m_attrType = data.attrType;
        m_minValue = data.minValue.ToFloat();
        m_maxValue = data.maxValue.ToFloat();
        m_digit = data.digit;
        m_des = data.des;
        m_showSeq = data.showSeq;
        m_name = MWGUIStringUtility.GetColorBySignQuality(m_quality) + data.name;
    }

    // 获取真正的值（因为是有位数的，需要换算）
    public string GetDigit(float value)
    {
        // Same scaling as SignInfo: the stored integer divided by m_digit, so 250 with m_digit 10
        // gives 25 before formatting.
        float digitValue = value / m_digit;
        return MWGUIStringUtility.GetValueOfType((int)m_attrType, digitValue);
    }
}
