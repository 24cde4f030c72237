/*
 * Turns coded broadcast messages into display text for the broadcast area and the chat area.
 * InitData loads templates, each of which BroadCastData.Parse converts into a string.Format
 * pattern. GetFormatMessage takes a message made of a leading '&', a template id, and
 * '$'-separated arguments. It checks that the argument count matches the template, colors each
 * argument by template id and position, and then either strips or colors embedded user-id links.
 * Any message that does not fit this shape comes back unchanged in both outputs.
 */
using ixtador;
using System.Collections.Generic;
using UnityEngine;



public class BroadCastData
{
	public int m_id;//1,id
	public string m_msg;//联盟酒会由$public_base_name$号发起,消息
    public bool m_onlyShowInChat;  //该信息只在聊天栏显示
    public int m_varCount;
    public BroadCastData() { }
	
	public void Parse(BroadCastConfig data)
	{
		m_id = data.id;
		m_onlyShowInChat = data.onlyChat == 1;
		m_varCount = 0;
		// Each '$' becomes a numbered placeholder, in order. "A$B$C" splits into three parts and
		// gives m_msg "A{0}B{1}C" with m_varCount 2, while a template with no '$' gives count 0.
		string[] strs = data.msg.Split('$');
		m_varCount = strs.Length-1;
		m_msg = strs[0];
		for (int i = 1; i <= m_varCount; i++)
		{
			m_msg += string.Format("{{{0}}}{1}", i-1, strs[i]);
		}
	}
}




public class BroadCastTable : MonoBehaviour 
{

    private const string SYSTEM_UID_SYMBOL_START = "<#(userid:";
    private const string SYSTEM_UID_SYMBOL_MIDDLE = ")";
    private const string SYSTEM_UID_SYMBOL_END = ">";
    /// <summary>
    /// The counts are the character lengths of the three marker strings above and are used as
    /// offsets when searching and removing.
    /// </summary>
    private const int SYSTEM_UID_SYMBOL_START_COUNT = 10;
    private const int SYSTEM_UID_SYMBOL_MIDDLE_COUNT = 1;
    private const int SYSTEM_UID_SYMBOL_END_COUNT = 1;

    /// <summary>
    /// 广播数据
    /// </summary>
    private Dictionary<int, BroadCastData> m_data = new Dictionary<int, BroadCastData>();

	void Awake()
	{
	}

	public void InitData()
	{
        TextAsset configText = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
           "BroadCastConfig" + Constant.Data.DATA_FILE_EXTENSION);
		ProtoData<BroadCastConfig> pd = new ProtoData<BroadCastConfig>(configText.bytes);
		for (int i = 0; i < pd.Count; i++)
		{
			BroadCastConfig data = pd[i];
			BroadCastData d = new BroadCastData();
			d.Parse(data);
			m_data.Add(data.id, d);
		}
	}

    /// <summary>
    /// 得到格式化后的信息
    /// </summary>
    public void GetFormatMessage(string msg, out bool bOnlyChat, out string chatString, out string broadString)
    {
        bOnlyChat = false;
        // Only messages that start with '&' and end with '$' are decoded. Anything else is passed
        // through as it is.
        if (!msg.StartsWith("&") || !msg.EndsWith("$"))
        {
            broadString = chatString = msg;
            return;
        }
        char[] chars0 = { '&', '$' };
        // "&7$Tom$Sword$" splits into "", "7", "Tom", "Sword" and "". Index 1 is the id, and
        // indices 2 through Length - 2 are the arguments. int.Parse throws if the id part is not
        // numeric.
        string[] strs0 = msg.Split(chars0);
        int id = int.Parse(strs0[1]);
        if (!m_data.ContainsKey(id))
        {
            broadString = chatString = msg;
            return;
        }
       
        BroadCastData data = m_data[id];
        bOnlyChat = data.m_onlyShowInChat;
        List<string> listString = new List<string>();
        List<string> listChatString = new List<string>();
        for (int i = 2; i < strs0.Length - 1; ++i)
        {
            // The argument's position, counted from 0, selects the per-template coloring in
            // GetColorString. The same colored text is then formatted two ways.
            string temp1 = GetColorString(id, i - 2, strs0[i]);
            listString.Add(GetBroadNameFormat(temp1));
            listChatString.Add(GetChatNameFormat(temp1));

        }
        // If the argument count does not match the template's placeholder count, the raw message
        // is shown instead of calling string.Format.
        if (data.m_varCount == listString.Count)
        {
            broadString = string.Format(data.m_msg, listString.ToArray());
            chatString = string.Format(data.m_msg, listChatString.ToArray());
        }
        else
        {
            broadString = chatString = msg;
        }
    }



    /// <param name="id">广播id</param>
    /// <param name="count">广播中第几个参数 从0开始</param>
    /// <param name="str">广播信息 而不是源文件中的信息</param>
    private string GetColorString(int id, int count, string str)
    {
        //石头
        if (id == 19 && count == 1)
        {
            // For these template positions, the argument is an id looked up in another table, and
            // the entry's name replaces the raw text. The lookup result is used without a null
            // check.
            StoneData stone = Globals.Instance.StoneTable.GetStoneDataById(int.Parse(str));
            str = MWGUIStringUtility.GetColorByStoneQuality(stone.m_quality) + stone.m_name + GUIColors.C5;
        }
        //符文
        else if (id == 20 && count == 1)
        {
            SignData sign = Globals.Instance.SignTable.GetSignData(int.Parse(str));
            str = MWGUIStringUtility.GetColorBySignQuality(sign.m_quality) + sign.m_name + GUIColors.C5;
        }
        //道具
        else if (id == 21 && count == 1)
        {
            ItemData item = Globals.Instance.ItemTable.GetItem(int.Parse(str));
            str = MWGUIStringUtility.GetColorBySignQuality(item.m_quality) + item.m_name + GUIColors.C5;
        }
        //经验书
        else if (id == 22 && count == 1)
        {
            StageData stage = Globals.Instance.StageTable.GetStage(int.Parse(str));
            str = GUIColors.C9 + stage.m_name + GUIColors.C5;
        }
        //etm兵魂
        else if (id == 28 && count == 1)
        {
            // Keeps only the first 11 characters of the equipment name, so the name must be at
            // least that long or Substring throws.
            EquipData equip = Globals.Instance.EquipTable.GetEquip(int.Parse(str));
            //兵魂完整名字 ： 兵魂・青魔法术士信物・1
            str = equip.m_name.Substring(0, 11) + GUIColors.C5;
        }
        else if (id == 29 && count == 1)
        {
            EquipData equip = Globals.Instance.EquipTable.GetEquip(int.Parse(str));
            //完整的名字：b・青魔法术士・1・1
            str = equip.m_name + GUIColors.C5;
        }
        else if (id == 30 && count == 1)
        {
            str = GUIColors.C7 + "VIP" + GUIColors.C5;
        }
        else if (id == 31 && count == 1)
        {
            str = GUIColors.C7 + "VIP" + str + GUIColors.C5;
        }
        else if (id == 44 && count == 1)
        {
            StarGroupData group = Globals.Instance.StarGroupTable.GetData(int.Parse(str));
            string des = group.m_isPet ? "伙伴" : string.Empty;
            str = GUIColors.C15 + des + MWGUIStringUtility.DES_OF_TYPE[(int)group.m_attrType] + GUIColors.C5;
        }
        else if (id == 45 && count == 1)
        {
            StarItemData group = Globals.Instance.StarItemTable.GetData(int.Parse(str));
            str = group.m_name + GUIColors.C5;
        }
        else if (id == 46 && count == 1)
        {
            DualSceneData dsd = Globals.Instance.DualSceneTable.GetData(int.Parse(str));
            // Only this template checks for null; if the lookup fails, the raw argument is kept.
            if (dsd != null)
            {
                str = dsd.m_name + GUIColors.C5; 
            }
        }
        else if (id == 46 && count == 2)
        {
            ItemData item = Globals.Instance.ItemTable.GetItem(int.Parse(str));
            if (item != null)
            {
                str = item.m_name + GUIColors.C5; 
            }
        }
        else if (id == 47 && count == 0)
        {
            // Templates 47 to 55 carry a state number at position 0, which becomes a label from
            // GetStrByState. Templates 53 and 54 also carry a state at position 1, which goes
            // through GetStrByStateQ.
            str = GetStrByState(int.Parse(str)) + GUIColors.C5;
        }
        else if (id == 48 && count == 0)
        {
            str = GetStrByState(int.Parse(str)) + GUIColors.C5;
        }
        else if (id == 49 && count == 0)
        {
            str = GetStrByState(int.Parse(str)) + GUIColors.C5;
            
        }
        else if (id == 50 && count == 0)
        {
            str = GetStrByState(int.Parse(str)) + GUIColors.C5;

        }
        else if (id == 51 && count == 0)
        {
            str = GetStrByState(int.Parse(str)) + GUIColors.C5;            
        }
        else if (id == 52 && count == 0)
        {
            str = GetStrByState(int.Parse(str)) + GUIColors.C5;
        }
        else if (id == 53 && count == 0)
        {
            str =  GetStrByState(int.Parse(str)) + GUIColors.C5;
            
        }
        else if (id == 53 && count == 1)
        {
            str = GetStrByStateQ(int.Parse(str)) + GUIColors.C5;
        }
        else if (id == 54 && count == 0)
        {
            str =  GetStrByState(int.Parse(str)) + GUIColors.C5;
        }
        else if (id == 54 && count == 1)
        {
            str = GetStrByStateQ(int.Parse(str)) + GUIColors.C5;
        }
        else if (id == 55 && count == 0)
        {
            str =  GetStrByState(int.Parse(str)) + GUIColors.C5;
        }
        else
        {
            // Any template and position not matched above is simply wrapped in GUIColors.C4 and
            // GUIColors.C5.
            str = GUIColors.C4 + str + GUIColors.C5;
        }
        return str;
    }



    private string GetBroadNameFormat(string s)
    {
        // For the broadcast area, each complete user-id marker is reduced to the text between ")"
        // and ">".
        if (!s.Contains(SYSTEM_UID_SYMBOL_START))
        {
            return s;
        }
        while (s.Contains(SYSTEM_UID_SYMBOL_START))
        {
            int indexStart = s.IndexOf(SYSTEM_UID_SYMBOL_START);
            int indexMiddle = s.IndexOf(SYSTEM_UID_SYMBOL_MIDDLE, indexStart + SYSTEM_UID_SYMBOL_START_COUNT);
            int indexEnd = s.IndexOf(SYSTEM_UID_SYMBOL_END, indexMiddle + 1);
            // A marker with no ")" or ">" after it stops the loop and leaves the rest of the text
            // unchanged, which keeps the loop from running forever.
            if (indexMiddle > indexStart && indexEnd > indexMiddle)
            {
                // Removes ">" first so that indexStart and indexMiddle still point at the right
                // characters. Then it removes from the marker start through ")". For example,
                // "<#(userid:5)Tom>" becomes "Tom".
                s = s.Remove(indexEnd, SYSTEM_UID_SYMBOL_END_COUNT);
                s = s.Remove(indexStart, indexMiddle - indexStart + SYSTEM_UID_SYMBOL_MIDDLE_COUNT);
            }
            else
            {
                break;
            }
        }
        return s;
    }
    /// <summary>
    /// 处理聊天栏名字系统的超链接
    /// </summary>
    private string GetChatNameFormat(string s)
    {
        if (!s.Contains(SYSTEM_UID_SYMBOL_START))
        {
            return s;
        }
        int index = 0;
        // For the chat area, the markers are kept so they can still work as links. `index` moves
        // past each marker that has been handled, so it is not found again.
        while(s.IndexOf(SYSTEM_UID_SYMBOL_START, index)>=0)
        {
            int indexStart = s.IndexOf(SYSTEM_UID_SYMBOL_START, index);
            int indexMiddle = s.IndexOf(SYSTEM_UID_SYMBOL_MIDDLE, indexStart + SYSTEM_UID_SYMBOL_START_COUNT);
            int indexEnd = s.IndexOf(SYSTEM_UID_SYMBOL_END, indexMiddle + 1);
            if (indexMiddle > indexStart && indexEnd > indexMiddle)
            {
                // The start of the marker must be found before C4 is inserted. Inserting C4 moves
                // the ">" position by C4.Length, so index is shifted by that amount before C2 goes
                // in right after ">".
                index = indexEnd + 1;
                s = s.Insert(indexStart, GUIColors.C4);
                index += GUIColors.C4.Length;
                s = s.Insert(index, GUIColors.C2);
                index += GUIColors.C2.Length;
            }
            else
            {
                break;
            }
        }
        return s;
    }


    private string GetStrByState(int state)
    {
        string str = string.Empty;
        // Gives one label for states 4 to 16 and another for 17 to 28. Any other state gives an
        // empty string.
        if (4 <= state && state <= 16)
        {
            str = "服内争霸赛";
        }
        else if (17 <= state && state <= 28)
        {
            str = "跨服争霸赛";
        }

        return str;
    }
    private string GetStrByStateQ(int state)
    {
        string str = string.Empty;
        // The same round labels cover states 5 to 16 and 18 to 28, with two states per round and
        // more for the last group. Any state not listed gives an empty string.
        switch (state)
        {
            case 5:
            case 6:
            case 18:
            case 19:
                str = "32进16的比赛";
                break;
            case 7:
            case 8:
            case 20:
            case 21:
                str = "16进8的比赛";
                break;
            case 9:
            case 10:
            case 22:
            case 23:
                str = "8进4的比赛";
                break;
            case 11:
            case 12:
            case 24:
            case 25:
                str = "半决赛";
                break;
            case 13:
            case 14:
            case 15:
            case 16:
            case 26:
            case 27:
            case 28:
                str = "决赛";
                break;
        }
        return str;  
    }
}
