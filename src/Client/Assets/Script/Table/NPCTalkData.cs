/*
 * Holds one NPC's dialogue row: name, portrait, text, up to two function types, town and slot, and
 * the model, animation and voice names that Parse copies. A static table built once in the static
 * constructor maps each function type to a head icon name. GetHeadIcon reads that table, except
 * that it returns an empty string for the cash-shop function on one platform type.
 */
using ixtador;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NPC对话数据
/// </summary>
public class NPCTalkData
{
    //-----------成员-----------//

    //NPC编号
    public int m_id;
    //NPC名
    public string m_name;
    //头像图标
    public string m_headImage;
    //NPC对话内容
    public string m_talkContent;
    //NPC提供功能类型1
    public NPCFuncType m_funcType1;
    //NPC提供功能类型2
    public NPCFuncType m_funcType2;

    // 城镇ID
    public int m_townId;

    // Model名
    public string m_model;

    // 位置索引(是第几个NPC，从0开始)
    public int m_slot;

    public string m_idle1;

    public string m_idle2;

    public string m_attack1;

    public string m_attack2;

    public string m_skill1;

    public string m_skill2;

    public string m_voice;

    /// <summary>
    /// Shared by all instances and filled by the static constructor before the type is first used.
    /// </summary>
    private static Dictionary<NPCFuncType, string> m_headIcons;

    /// <summary>
    /// These defaults mark an unloaded NPC: id and town are -1 and both functions are undefined.
    /// The animation and voice names stay null.
    /// </summary>
    public NPCTalkData()
    {
        m_id = -1;
        m_name = string.Empty;
        m_headImage = string.Empty;
        m_talkContent = string.Empty;
        m_funcType1 = NPCFuncType.NFT_UNDEFINED;
        m_funcType2 = NPCFuncType.NFT_UNDEFINED;
        m_townId = -1;
        m_model = string.Empty;
        m_slot = 0;
    }

    static NPCTalkData()
    {
        Dictionary<NPCFuncType, string> func = new Dictionary<NPCFuncType, string>();
        func.Add(NPCFuncType.NFT_MILITARYRANK, "Z_Huizhang"); // 军衔
        func.Add(NPCFuncType.NFT_FORGE, "Z_Tiejiang");        // 锻造
        func.Add(NPCFuncType.NFT_SHOP, "Z_Daoju");            // 商人
        func.Add(NPCFuncType.NFT_SANCTION, "Z_Huanshen");     // 转职
        func.Add(NPCFuncType.NFT_SECRETSHOP, "Z_Shenmi");     // 神秘商人
        func.Add(NPCFuncType.NFT_SKILL, "Z_Jineng");          // 技能
        func.Add(NPCFuncType.NFT_STORAGE, "Z_Cangku");        // 仓库
        func.Add(NPCFuncType.NFT_CASH_SHOP, "Z_Duihuan");        // 兑换
        func.Add(NPCFuncType.NFT_UNDEFINED, string.Empty);    // 无
        m_headIcons = func;
    }

    public void Parse(NPCTalkConfig data)
    {
        m_id = data.id;
        m_name = data.name;
        // Surrounding whitespace is trimmed from the portrait name; the other strings are stored
        // as read.
        m_headImage = data.headImage.Trim();
        m_talkContent = data.talkContent;
        m_funcType1 = data.funcType1;
        m_funcType2 = data.funcType2;
        m_townId = data.townID;
        m_model = data.model;
        m_slot = data.slot;
        m_idle1 = data.idle1;
        m_idle2 = data.idle2;
        m_attack1 = data.attack1;
        m_attack2 = data.attack2;
        m_skill1 = data.skill1;
        m_skill2 = data.skill2;
        m_voice = data.voice;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a function type not listed in the static constructor;
    /// NFT_UNDEFINED maps to an empty string.
    /// </summary>
    public static string GetHeadIcon(NPCFuncType type)
    {
        // On this platform type the cash-shop icon is suppressed by returning an empty string.
        if(type == NPCFuncType.NFT_CASH_SHOP &&
            GameDefine.PlatformType == PlatformUser.PlatformType.PT_6677) return string.Empty;

        return m_headIcons[type];
    }
}
