/*
 * Static helpers that turn game data into Chinese UI text and color-prefixed strings: attribute
 * values, durations, ranks, money, rewards and quality colors. They also fill TooltipReflector
 * objects for items, equipment, stones and pets. The shared table DES_OF_TYPE names attribute ids,
 * and GetValueOfType formats their values; the summary builders and the stone and pet tooltips
 * pair the two to render label-plus-value lines. Each tooltip setter writes m_disabled, m_type and
 * an m_parameters array whose order and length differ per tooltip type, so the reader of that type
 * must expect the same layout. Many lookups index fixed arrays directly, so their documented
 * ranges are preconditions.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MWGUIStringUtility
{
    /// <summary>
    /// GetWeekDay indexes this array directly. Position 0 is the first weekday and 6 the last, so
    /// callers must pass 0 to 6.
    /// </summary>
    private static readonly string[] weekday = new string[]{"星期一",
                                                            "星期二",
                                                            "星期三",
                                                            "星期四",
                                                            "星期五",
                                                            "星期六",
                                                            "星期日"};
    /// <summary>
    /// Only these five discount types have a label. GetDiscountNameByType returns an empty string
    /// for any other type.
    /// </summary>
    static Dictionary<DiscountType, string> m_discountTypeName = new Dictionary<DiscountType, string>()
    {
        {DiscountType.Wash, "洗练"},
        {DiscountType.Enhance, "强化"},
        {DiscountType.Foster, "培养"},
        {DiscountType.Stone, "挖矿"},
        {DiscountType.Sign, "附魔"}
    };

    /// <summary>
    /// Maps an attribute type id to its display label. Indexing with a key not listed here throws
    /// KeyNotFoundException, so every id reaching the formatters must be present. -1 maps to an
    /// empty label. Several ids share a label, such as 0 and 20, but GetValueOfType formats 20 as a
    /// percentage and 0 as an integer, so the id still decides the number format. The field is
    /// public and mutable, so a change made anywhere affects every formatter.
    /// </summary>
    public static Dictionary<int, string> DES_OF_TYPE = new Dictionary<int, string>()
    {
        //装备筛子里面的属性
        {-1, string.Empty},
        {0, "力量"},
        {1, "敏捷"},
        {2, "智力"},
        {3, "生命"},
        {4, "物攻"},
        {5, "魔攻"},
        {6, "物防"},
        {7, "魔防"},
        {8, "命中"},
        {9, "暴击"},
        {10, "格挡"},
        {11, "闪避"},
        {12, "韧性"},
        {13, "破击"},
        {50, "命中等级"},
        {51, "暴击等级"},
        {52, "格挡等级"},
        {53, "闪避等级"},
        {54, "韧性等级"},
        {55, "破击等级"},
        {14, "暴击伤害"},
        {15, "格挡减伤"},
        {16, "攻速"},
        {17, "通攻"},
        {18, "伤害提升"},
        {19, "伤害减免"},
        {20, "力量"},
        {21, "敏捷"},
        {22, "智力"},
        {23, "血量"},
        {24, "物攻"},
        {25, "魔攻"},
        {26, "物防"},
        {27, "魔防"},
        {32, "吸血"},
        {40, "物攻资质"},
        {41, "魔力资质"},
        {42, "命中资质"},
        {43, "暴击资质"},
        {44, "破击资质"},
        {45, "攻速资质"},
        {999, "攻速"},
        {998, "伤害"},
        {997, "治疗"},
    };

    #region 自定义公共方法

    /// <summary>
    /// 返回不同类型属性的文字描述
    /// </summary>
    /// <param name="type">属性类型</param>
    /// <param name="f">属性的数值</param>
    /// <returns></returns>
    public static string GetValueOfType(int type, float f)
    {
        string des = string.Empty;
        // The type id alone picks the format. Percentage types expect f as a fraction: type 9 with
        // f = 0.125 gives "12.5%", and f = 0.1 gives "10%" because the "0.#" pattern drops a zero
        // decimal.
        switch (type)
        {
            //以下属性类型，显示为百分比
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 997:
            case 998:
                float temp = f * 100;
                des = temp.ToString("0.#") + "%";
                break;
            //以下属性类型，显示为小数
            case 999://攻速
                // Attack speed keeps two decimals, so 1.5 becomes "1.50".
                des = f.ToString("F2");
                break;
            default:
                // Every id not listed above falls here, including ids absent from DES_OF_TYPE. The
                // value is truncated toward zero, so 3.9 shows "3".
                des = ((int)f).ToString();
                break;
        }
        return des;
    }

    /// <summary>
    /// 根据名次获取排名称谓
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public static string GetCall(int rank)
    {
        // Rank bands are 1, up to 3, up to 10, up to 20, up to 50, up to 100 and up to 300,
        // checked in that order. A rank above 300 returns null, so callers must handle a missing
        // title.
        string[] calls = new string[] { "天神", "战神", "斗神", "武皇", "霸者", "猛将", "斗士" };
        if (rank == 1)
        {
            return calls[0];
        }
        else if (rank <= 3)
        {
            return calls[1];
        }
        else if (rank <= 10)
        {
            return calls[2];
        }
        else if (rank <= 20)
        {
            return calls[3];
        }
        else if (rank <= 50)
        {
            return calls[4];
        }
        else if (rank <= 100)
        {
            return calls[5];
        }
        else if (rank <= 300)
        {
            return calls[6];
        }
        return null;
    }

    /// <summary>
    /// 获取时间描述 n秒，n分m秒，n时m分t秒，n天m时t分d秒
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string GetTimeDes(int time)
    {
        string timeString = string.Empty;
        //一分钟以下，显示秒
        if (time < 60)
        {
            timeString = time + "秒";
        }
        //一分钟到一小时，显示分秒
        else if (time < 3600)
        {
            timeString = (time / 60) + "分" + (time % 60) + "秒";
        }
        //一小时到一天，显示小时分秒
        else if (time < 86400)
        {
            // For 3725 seconds: 3725/3600 gives 1 hour, (3725 % 3600)/60 gives 2 minutes, and 3725
            // % 60 gives 5 seconds.
            timeString = (time / 3600) + "时" + ((time % 3600) / 60) + "分" + (time % 60) + "秒";
        }
        //一天以上，显示天，小时
        else
        {
            // Days are split off first, and the remainder is reused for hours, minutes and
            // seconds. For example, 90061 seconds gives 1 day, 1 hour, 1 minute and 1 second.
            timeString = (time / 86400) + "天" + ((time % 86400) / 3600) + "时" + (((time % 86400) % 3600) / 60) + "分" + ((time % 86400) % 3600) % 60 + "秒";
        }
        return timeString;
    }

    /// <summary>
    /// 得到等级描述
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public static string GetLvDescribe(int lv)
    {
        // There are ten tiers of ten levels each. The first i with lv <= (i+1)*10 picks the tier,
        // and lv - i*10 gives the step within it: lv 25 gives tier index 2, step 5, and lv 10
        // gives tier 0, step 10. Levels above 100 match no tier, so the method returns an empty
        // string.
        string[] all = new string[] { "青铜", "白银", "黄金", "白金", "水晶", "碧玺", "玛瑙", "翡翠", "钻石", "星尘" };
        // A full-width space separates the tier name from the number.
        string all_2 = "　";
        string lv_2 = "级";
        string lv_describe = string.Empty;
        for (int i = 0; i < all.Length; i++)
        {
            if (lv <= (i + 1) * 10)
            {
                lv_describe = all[i] + all_2 + (lv - i * 10).ToString() + lv_2;
                break;
            }
        }
        return lv_describe;
    }

    /// <summary>
    /// Each key's list is summed, so several sources of the same attribute collapse into one line;
    /// an empty list yields 0. A line is the label, then sign, then the formatted sum. For example,
    /// key 9 with [0.05, 0.1] and the default sign gives the label followed by " +15%". One string
    /// is produced per key, in dictionary enumeration order.
    /// </summary>
    public static List<string> GetSkillValueDes(Dictionary<int, List<float>> list, string sign = " +")
    {
        List<string> resultList = new List<string>();
        foreach (KeyValuePair<int, List<float>> kv in list)
        {
            List<float> tempList = kv.Value;
            float tempValue = 0;
            for (int i = 0; i < tempList.Count; i++)
            {
                tempValue += tempList[i];
            }
            resultList.Add(DES_OF_TYPE[kv.Key] + sign + GetValueOfType(kv.Key, tempValue));
        }
        return resultList;
    }

    /// <summary>
    /// Sums the same way as GetSkillValueDes, but labels and values go into two parallel lists,
    /// returned as [labels, values]. Index k in both lists refers to the same attribute.
    /// </summary>
    public static List<List<string>> GetSkillValueDes2(Dictionary<int, List<float>> list)
    {
        List<string> resultList1 = new List<string>();
        List<string> resultList2 = new List<string>();
        foreach (KeyValuePair<int, List<float>> kv in list)
        {
            List<float> tempList = kv.Value;
            float tempValue = 0;
            for (int i = 0; i < tempList.Count; i++)
            {
                tempValue += tempList[i];
            }
            resultList1.Add(DES_OF_TYPE[kv.Key]);
            resultList2.Add(GetValueOfType(kv.Key, tempValue));
        }
        List<List<string>> result = new List<List<string>>();
        result.Add(resultList1);
        result.Add(resultList2);
        return result;
    }

    /// <summary>
    /// Sums the same way again, but returns one two-element array {label, value} per attribute for
    /// callers that lay values out as pairs.
    /// </summary>
    public static List<string[]> MobileGetSkillValueDes(Dictionary<int, List<float>> list)
    {
        List<string[]> result = new List<string[]>();
        foreach (KeyValuePair<int, List<float>> kv in list)
        {
            List<float> tempList = kv.Value;
            float tempValue = 0;
            for (int i = 0; i < tempList.Count; i++)
            {
                tempValue += tempList[i];
            }
            result.Add(new string[] { DES_OF_TYPE[kv.Key], GetValueOfType(kv.Key, tempValue) });
        }
        return result;
    }

    /// <summary>
    /// Converts hours held as a float into an "h:mm" clock string.
    /// </summary>
    public static string GetOneDayTimeByFloat(float time)
    {
        //time : 12.5
        int tempTime = (int)(time * 10);
        //125
        int hour = tempTime / 10;
        //12
        int minute = (tempTime % 10) * 6;
        //30
        string timeString = string.Empty;
        // Only the first decimal survives the cast, and each tenth of an hour is six minutes. So
        // 9.1 gives minute 6, which this branch pads to "9:06"; any further decimals are
        // truncated.
        if (minute < 10)
        {
            timeString = hour + ":0" + minute;
        }
        else
        {
            timeString = hour + ":" + minute;
        }
        return timeString;
    }

    /// <summary>
    /// The four listed ids are treasures that get a generated name instead of m_name. The name
    /// states the required level, colored by comparing that level with the main player's level; all
    /// other items use m_name. Reading the player's level requires Globals and the main player to
    /// be available.
    /// </summary>
    private static string GetItemNameDes(ItemData item)
    {
        string name = string.Empty;
        //状态判定
        List<int> needLvItemIds = new List<int> { 53001, 53002, 53003, 53004 };
        // Parallel to needLvItemIds: the item at index i requires level needLvNums[i], so id 53003
        // maps to level 30.
        int[] needLvNums = new int[] { 10, 20, 30, 40 };

        if (item.m_itemType == ixtador.Enums.ItemType.TREASURE)
        {
            //判断是不是识字条
            if (needLvItemIds.IndexOf(item.m_id) < 0)
            {
                name = item.m_name;
            }
            else
            {
                int userLv = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_level;
                for (int i = 0; i < needLvItemIds.Count; i++)
                {
                    if (needLvItemIds[i] == item.m_id)
                    {
                        name = string.Format("{0}使用等级{1}级", GetColorByLv(userLv, needLvNums[i]), needLvNums[i]);
                        break;
                    }
                }
            }
        }
        else
        {
            name = item.m_name;
        }
        return name;
    }

    /// <summary>
    /// Returns C9 when the player is below the required level, and C10 once that level is reached.
    /// </summary>
    private static string GetColorByLv(int userLv, int needLv)
    {
        if (userLv < needLv)
        {
            return GUIColors.C9;
        }
        return GUIColors.C10;
    }

    /// <summary>
    /// Treasures get no price line. Other items show the buy or sell price after the C2 color
    /// prefix.
    /// </summary>
    private static string GetItemPrice(ItemData item, bool isBuy)
    {
        if (item.m_itemType == ixtador.Enums.ItemType.TREASURE)
        {
            return string.Empty;
        }
        if (isBuy)
        {
            return string.Format("{0}价格：{1}", GUIColors.C2, item.m_buyPrice);
        }
        else
        {
            return string.Format("{0}价格：{1}", GUIColors.C2, item.m_sellPrice);
        }

    }

    #endregion
    #region 设置Tooltip信息
    #region 物品
    /// <summary>
    /// Fills an Item tooltip with parameters in the order name, description, price line, icon,
    /// quality. args[0] is required, and its ToString becomes the quality. When args[1] is present
    /// it must be a boxed int, or the cast throws.
    /// </summary>
    public static void SetToolTipMessageOfItem(TooltipReflector tr, ItemData item, object[] args)
    {
        tr.m_disabled = false;
        tr.m_type = Tooltip.Type.Item;

        string name = GetItemNameDes(item);

        string des = GUIColors.C1 + item.m_desString;
        string priceTab = string.Empty;
        string iconName = item.m_icon;
        string quality = args[0].ToString();
        bool isBuy = false;
        // Flag 0 shows the buy price and flag 1 the sell price. Any other value, or a missing
        // flag, leaves isBuy false, so the sell price is the default.
        if (args.Length >= 2)
        {
            int flag = (int)args[1];
            if (flag == 1)
            {
                isBuy = false;
            }
            else
            {
                if (flag == 0)
                {
                    isBuy = true;
                }
            }
        }

        priceTab = GetItemPrice(item, isBuy);
        tr.m_parameters = new object[] { name, des, priceTab, iconName, quality };
    }
    #endregion

    #region 装备
    /// <summary>
    /// Builds an Equip tooltip for the piece in slot equipIndex of ppm. A null ppm returns before
    /// the tooltip is touched, so its previous state is kept. The parameters are icon, name, job
    /// line, level line, and a list of attribute lines in which the string "line" marks separators.
    /// </summary>
    public static void SetToolTipMessageOfEquip(PlayerPropertyMain ppm, TooltipReflector tr, ItemData item, EquipInfo equip, int equipIndex, object[] args)
    {
        if (ppm == null)
        {
            return;
        }

        tr.m_disabled = false;
        tr.m_type = Tooltip.Type.Equip;

        int equipId = equip.m_data.m_id;

        // 符文
        List<SignInfo> signList = new List<SignInfo>();
        Dictionary<int, Dictionary<int, SignInfo>> ppmSigns = ppm.m_signs;
        foreach (KeyValuePair<int, Dictionary<int, SignInfo>> kvSigns in ppmSigns)
        {
            int tmpEquipIndex = kvSigns.Key;
            if (tmpEquipIndex == equipIndex)
            {
                Dictionary<int, SignInfo> tmpSigns = kvSigns.Value;
                foreach (KeyValuePair<int, SignInfo> signKV in tmpSigns)
                {
                    signList.Add(signKV.Value);
                }
            }
        }

        // 宝石
        List<StoneInfo> stoneList = new List<StoneInfo>();
        Dictionary<int, Dictionary<int, int>> stoneEquips = ppm.m_stoneEquips;
        Dictionary<int, StoneInfo> stoneInfos = ppm.m_stones;
        // Each slot maps socket position to an index into ppm.m_stones. An index missing from that
        // map throws, so the two dictionaries must stay consistent.
        foreach (KeyValuePair<int/*EquipIndex*/, Dictionary<int, int>> kv in stoneEquips)
        {
            int tempEquipIndex = kv.Key;
            if (tempEquipIndex == equipIndex)
            {
                Dictionary<int/*pos*/, int/*stone_index*/> stones = kv.Value;
                foreach (KeyValuePair<int, int> kvv in stones)
                {
                    int stone_index = kvv.Value;
                    StoneInfo tmpStoneInfo = stoneInfos[stone_index];
                    stoneList.Add(tmpStoneInfo);
                }
            }
        }

        int ppmLevel = ppm.m_parentPro.m_level;
        // The attribute text comes from EquipAttr, given the equipment, its signs and stones, and
        // the owner's level.
        EquipAttr eqAttr = new EquipAttr(equipId, equip, signList, stoneList, ppmLevel);
        List<string> attrList = eqAttr.GetAttrDes(true);
        attrList.Add("line");
        List<string> suitList = GetSuitDes(ppm, item, equip);
        attrList.AddRange(suitList);
        attrList.Add("line");
        // Unlike the item tooltip, here flag 0 means buy, and every other flag or a missing flag
        // means sell.
        if (args.Length >= 2)
        {
            int flag = (int)args[1];
            if (flag == 0)
            {
                string priceTab = GetItemPrice(item, true);
                attrList.Add(priceTab);
            }
            else
            {
                string priceTab = GetItemPrice(item, false);
                attrList.Add(priceTab);
            }
        }
        else
        {
            string priceTab = GetItemPrice(item, false);
            attrList.Add(priceTab);
        }

        // args[0] becomes the last line, drawn in C11.
        if (args.Length >= 1)
        {
            string color = GUIColors.C11;
            attrList.Add(color + args[0]);
        }
        string icon = item.m_icon;
        string name = item.m_name;
        string job = "适合职业：" + equip.m_data.Job;
        // The level requirement is drawn in C9 when it exceeds the owner's level, and in C1
        // otherwise.
        string color1 = (equip.m_data.m_levelLimit > ppmLevel ? GUIColors.C9 : GUIColors.C1);
        string levelText = color1 + "需求等级：" + equip.m_data.m_levelLimit;

        tr.m_parameters = new object[] { icon, name, job, levelText, attrList };
    }

    /// <summary>
    /// Produces four lines: the set title, then the 2-, 4- and 6-piece bonus descriptions. Bonuses
    /// for each threshold come from ServerCharCal.calSuit keyed by item.m_equipID. The worn count
    /// comes from ppm using equip.m_data.m_suitID.
    /// </summary>
    private static List<string> GetSuitDes(PlayerPropertyMain ppm, ItemData item, EquipInfo equip)
    {
        ServerCharCal calCal = new ServerCharCal();
        Dictionary<int, List<float>>[] suitDicArr = new Dictionary<int, List<float>>[3] { new Dictionary<int, List<float>>(), 
                                                                                          new Dictionary<int, List<float>>(),
                                                                                          new Dictionary<int, List<float>>()};
        int[] countArr = new int[3] { 2, 4, 6 };

        Dictionary<int, List<float>> propertitys = null;
        for (int i = 0; i < countArr.Length; i++)
        {
            propertitys = calCal.calSuit(item.m_equipID, countArr[i]);
            foreach (KeyValuePair<int, List<float>> kv in propertitys)
            {
                // Each source is a Dictionary, so its keys are already unique and Add copies it
                // one to one into the empty target.
                suitDicArr[i].Add(kv.Key, kv.Value);
            }
        }

        List<string> wearSuitDesArr = new List<string>();
        string qian = " +";
        // Each threshold's attributes become one space-separated string; two entries give
        // something like "A +x B +y ".
        for (int i = 0; i < suitDicArr.Length; i++)
        {
            List<string> des = GetSkillValueDes(suitDicArr[i], qian);
            string singleDes = string.Empty;
            for (int j = 0; j < des.Count; j++)
            {
                singleDes += des[j] + " ";
            }
            wearSuitDesArr.Add(singleDes);
        }

        int wearNum = ppm.GetSelfSuitCountBySuitId(equip.m_data.m_suitID);
        string[] suitDes = new string[3] { "两件的效果：", "四件的效果：", "六件的效果：" };
        // Thresholds reached by the worn count are colored C2 and the rest C11. With 4 or 5 pieces
        // worn, the 2- and 4-piece lines are C2 and the 6-piece line is C11.
        if (wearNum >= 6)
        {
            suitDes[0] += GUIColors.C2;
            suitDes[1] += GUIColors.C2;
            suitDes[2] += GUIColors.C2;
        }
        else
        {
            if (wearNum >= 4)
            {
                suitDes[0] += GUIColors.C2;
                suitDes[1] += GUIColors.C2;
                suitDes[2] += GUIColors.C11;
            }
            else
            {
                if (wearNum >= 2)
                {
                    suitDes[0] += GUIColors.C2;
                    suitDes[1] += GUIColors.C11;
                    suitDes[2] += GUIColors.C11;
                }
                else
                {
                    suitDes[0] += GUIColors.C11;
                    suitDes[1] += GUIColors.C11;
                    suitDes[2] += GUIColors.C11;
                }
            }
        }

        suitDes[0] += wearSuitDesArr[0];
        suitDes[1] += wearSuitDesArr[1];
        suitDes[2] += wearSuitDesArr[2];

        List<string> result = new List<string>();
        // The set name is the two characters starting at index 9 of the equipment name. That name
        // must be at least 11 characters long, or Substring throws.
        string temp = equip.m_data.m_name.Substring(9, 2);
        string tip = string.Format("{0}套装", temp);
        result.Add(tip);
        result.Add(suitDes[0]);
        result.Add(suitDes[1]);
        result.Add(suitDes[2]);
        return result;
    }

    /// <summary>
    /// Lists sockets for an owner of level pm.m_level, with one socket per ten levels from level
    /// 20. pos = level/10 - 1, so levels 20-29 have 1 socket and 40-49 have 3. Below level 20 the
    /// method returns null.
    /// </summary>
    private static string GetStoneDes(PropertyManager pm, Dictionary<int, int> list, ItemData item)
    {
        string des = string.Empty;
        int level = pm.m_level;
        int pos = level / 10 - 1;
        if (level < 20)
        {
            return null;
        }
        des = des + GUIColors.C1 + "宝石镶嵌";
        Dictionary<int, StoneInfo> stoneAllMap = pm.m_mainPro.m_stones;
        // A null list means nothing is socketed, so every available socket is listed as empty.
        if (list == null)
        {
            for (int i = 0; i < pos; i++)
            {
                des = des + "\n" + GUIColors.C11 + "未镶嵌";
            }
        }
        else
        {
            // Each socketed stone is looked up by index in the owner's stone map. Its attribute
            // texts are joined without separators after the stone name, which is colored by
            // quality.
            foreach (KeyValuePair<int, int> kv in list)
            {
                int index = kv.Value;
                StoneInfo tempStone = stoneAllMap[index];
                List<ServerExtData> attrs = tempStone.GetAttrs();
                string tempDes = string.Empty;
                for (int i = 0; i < attrs.Count; i++)
                {
                    ServerExtData data = attrs[i];
                    tempDes = tempDes + DES_OF_TYPE[data.extType] + " +" + GetValueOfType(data.extType, data.value);
                }
                des = des + "\n" + GetColorByStoneQuality(tempStone.m_data.m_quality) + tempStone.m_data.m_name + " " + GUIColors.C4 + tempDes;
            }

            // Sockets beyond the stones listed, up to pos, are shown as empty. When list holds pos
            // or more stones, this loop does not run.
            for (int i = list.Count; i < pos; i++)
            {
                des = des + "\n" + GUIColors.C11 + "未镶嵌";
            }
        }
        // Two leading newlines separate this block from any text placed before it.
        return "\n\n" + des;
    }

    /// <summary>
    /// 将数组添加到list后面
    /// </summary>
    /// <param name="list"></param>
    /// <param name="arr"></param>
    public static void StringArrayAddToStringList(List<string> list, string[] arr)
    {
        // Appends in array order, so list keeps its existing entries followed by arr's.
        for (int i = 0; i < arr.Length; i++)
        {
            list.Add(arr[i]);
        }
    }
    #endregion

    #region 宝石
    /// <summary>
    /// Stone tooltips use the Simple type, but the parameter array differs by branch. Quality 1
    /// gets three entries: name, description and sell price. Id 91998 gets one combined string. Any
    /// other stone gets one string with its level, experience progress and attributes.
    /// </summary>
    public static void SetToolTipMessageOfStoneIcon(TooltipReflector tr, StoneInfo si, object[] args)
    {
        tr.m_disabled = false;
        tr.m_type = Tooltip.Type.Simple;
        // 普通石头
        if (si.m_data.m_quality == 1)
        {
            tr.m_parameters = new object[] { GetColorByStoneQuality(si.m_data.m_quality) + si.m_data.m_name, 
                GUIColors.C1 + si.m_data.m_des, si.m_data.m_sellPrice };
        }
        else
        {
            // 经验石
            if (si.m_id == 91998)
            {
                tr.m_parameters = new object[] { GetColorByStoneQuality(si.m_data.m_quality) + si.m_data.m_name + 
                    GUIColors.C1 + "\n增加宝石经验2000" };
            }
            // 其他宝石
            else
            {
                string attrDes = string.Empty;
                // An attribute type of -1 marks an empty attribute and is skipped. Otherwise the
                // per-level value is multiplied by the stone's level: 0.01 at level 5 shows as
                // "5%" for a percentage type.
                if ((int)si.m_data.m_attrType1 != -1)
                {
                    attrDes += GUIColors.C5 + "增加" + DES_OF_TYPE[(int)(si.m_data.m_attrType1)] + GetValueOfType((int)(si.m_data.m_attrType1), si.m_data.m_attrValue1 * si.m_level);
                }
                if ((int)si.m_data.m_attrType2 != -1)
                {
                    attrDes += GUIColors.C5 + "\n增加" + DES_OF_TYPE[(int)(si.m_data.m_attrType2)] + GetValueOfType((int)(si.m_data.m_attrType2), si.m_data.m_attrValue2 * si.m_level);
                }

                tr.m_parameters = new object[] { GetColorByStoneQuality(si.m_data.m_quality) + si.m_data.m_name + 
                    " lv:" + si.m_level + GUIColors.C1 + "\n宝石经验 " + 
                    si.GetHaveExp() + "/" + si.GetNextLvNeedExp() + "\n" + 
                    attrDes };
            }
        }
    }
    #endregion

    #region 伙伴
    /// <summary>
    /// Fills a RecruitPet tooltip with ten parameters: name, level, active and passive skill lines,
    /// physical attack and its aptitude, magic attack and its aptitude, then the money and fame
    /// costs.
    /// </summary>
    public static void SetToolTipMessageOfPet(TooltipReflector tr, PetInfo pi)
    {
        tr.m_disabled = false;
        tr.m_type = Tooltip.Type.RecruitPet;

        string space = " ";
        string name = GUIColors.C1 + pi.m_data.m_name;
        string levelText = "等级 " + pi.m_level.ToString();
        string norSkill = GUIColors.C4 + "主动技：" + pi.m_norSkill.m_name +
            "，" + pi.m_norSkill.GetDescripion(pi.m_norSkillLevel, pi.WuLiGongJi,
                pi.MoFaGongJi, 0);
        string backSkill = GUIColors.C4 + "被动技：" + pi.m_backSkill.m_name +
            "，" + pi.m_backSkill.GetDescripion(pi.m_backSkillLevel, pi.WuLiGongJi,
                pi.MoFaGongJi, 0);
        // The label comes from id 24, but the value is formatted as id 4. The attack therefore
        // prints as an integer rather than the percentage id 24 would produce; the magic attack
        // line below does the same with 25 and 5.
        string patk = GUIColors.C1 + DES_OF_TYPE[24] + space + GetValueOfType(4, pi.m_data.m_patk);
        // The aptitude is scaled by 1000 and rounded half up, so 1.2345 becomes 1235. Id 40 then
        // formats it as a plain integer.
        int patkt_i = (int)(pi.m_data.m_patkt * 1000 + 0.5);
        string patkt = DES_OF_TYPE[40] + space + GetValueOfType(40, patkt_i);
        string matk = DES_OF_TYPE[25] + space + GetValueOfType(5, pi.m_data.m_matk);
        int matkt_i = (int)(pi.m_data.m_matkt * 1000 + 0.5);
        string matkt = DES_OF_TYPE[41] + space + GetValueOfType(41, matkt_i);

        string needMoney = string.Empty;
        string certOfFame = string.Empty;

        // Cost lines appear only for pets not in the UNLOCK state; otherwise both stay empty
        // strings. Each cost is drawn in C9 when the player lacks enough money or fame. Otherwise
        // money uses C2 and fame uses C5.
        if (pi.m_state != ixtador.Pet.PetState.UNLOCK)
        {
            PlayerPropertyMain ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
            int playerFame = ppm.m_fame;
            int playerMoney = ppm.m_money;

            string moneyColor = string.Empty;
            if (playerMoney >= pi.m_data.m_needMoney)
            {
                moneyColor = GUIColors.C2;
            }
            else
            {
                moneyColor = GUIColors.C9;
            }

            string fameColor = string.Empty;
            if (playerFame >= pi.m_data.m_needFame)
            {
                fameColor = GUIColors.C5;
            }
            else
            {
                fameColor = GUIColors.C9;
            }

            needMoney = moneyColor + "银币：" + pi.m_data.m_needMoney.ToString();
            certOfFame = fameColor + "声望：" + pi.m_data.m_needFame.ToString();
        }
        tr.m_parameters = new object[] { name, levelText, norSkill, backSkill,
            patk, patkt, matk, matkt, needMoney, certOfFame };
    }

    #endregion

    #endregion
    #region 获取时间字符串

    /// <summary>
    /// 获取h:mm:ss格式的字符串
    /// </summary>
    /// <param name="seconds"></param>
    /// <returns></returns>
    public static string GetTimeStringFromSeconds(int seconds)
    {
        // Hours are not wrapped at 24: 3725 gives "1:02:05" and 90000 gives "25:00:00".
        int _seconds = seconds;
        int _minites = _seconds / 60;
        int _hours = _minites / 60;

        _seconds = _seconds % 60;
        _minites = _minites % 60;

        return string.Format(@"{0}:{1:00}:{2:00}", _hours, _minites, _seconds);
    }

    /// <summary>
    /// 获取mm:ss格式的字符串
    /// </summary>
    /// <param name="seconds"></param>
    /// <returns></returns>
    public static string GetTimeStringFromSeconds_MinSec(int seconds)
    {
        int _seconds = seconds;
        int _minites = _seconds / 60;

        _seconds = _seconds % 60;
        // Minutes wrap at 60, so whole hours are dropped: 3725 seconds gives "02:05".
        _minites = _minites % 60;

        return string.Format(@"{0:00}:{1:00}", _minites, _seconds);
    }

    #endregion





    #region 输入数字转成中文
    public static string GetChineseNum(int i)
    {
        // Only 0 to 10 map to a character. Any other value throws IndexOutOfRangeException.
        string str = "零一二三四五六七八九十";
        return str[i].ToString();
    }
    #endregion

    #region Reward相关逻辑

    /// <summary>
    /// A Comparison that orders rewards by a weight looked up with the reward type's numeric value,
    /// lower weight first. The type whose value is 1 gets weight 100, so it sorts after all others.
    /// Type values outside 0 to 6 throw.
    /// </summary>
    private static int RewardSorter_MoneyHororRmbItems(ixtador.Reward r1, ixtador.Reward r2)
    {
        int[] v = new int[]{
            0,
            100,
            3,
            1,
            2,
            4,
            5
        };

        return v[(int)(r1.type)] - v[(int)(r2.type)];
    }

    /// <summary>
    /// Formats one reward as its count plus a unit, wrapped in backtick color markers and passed to
    /// MultiLang.Format. Items look up their name in ItemTable by id. Any unhandled type returns
    /// null, which FormatRewardString drops.
    /// </summary>
    public static string RewardFormater_All(ixtador.Reward r)
    {
        switch (r.type)
        {
            case ixtador.Reward.RewardType.EXP:
                return MultiLang.Format("`c5`{0}经验`c1`", r.count);
            case ixtador.Reward.RewardType.FAME:
                return MultiLang.Format("`c5`{0}声望`c1`", r.count);
            case ixtador.Reward.RewardType.HONOR:
                return MultiLang.Format("`c5`{0}荣誉`c1`", r.count);
            case ixtador.Reward.RewardType.MONEY:
                return MultiLang.Format("`c5`{0}银币`c1`", r.count);
            case ixtador.Reward.RewardType.GOLD:
                return MultiLang.Format("`c5`{0}金币`c1`", r.count);
            case ixtador.Reward.RewardType.ENERGY:
                return MultiLang.Format("`c5`{0}体力`c1`", r.count);
            case ixtador.Reward.RewardType.DEMONCOIN:
                return MultiLang.Format("`c5`{0}守护币`c1`", r.count);
            case ixtador.Reward.RewardType.ITEM:
                ItemData itemData = Globals.Instance.ItemTable.GetItem(r.id);
                return MultiLang.Format("`c1`{0}*{1}", itemData.m_name, r.count);
        }
        return null;
    }


    /// <summary>
    /// Joins formatted rewards with itemSp. When a sorter is given, the rewards are copied first,
    /// so the caller's list keeps its order. List.Sort is not stable, so rewards with equal weight
    /// may change places.
    /// </summary>
    public static string FormatRewardString(List<ixtador.Reward> rewards, System.Func<ixtador.Reward, string> formater, System.Comparison<ixtador.Reward> sorter = null, string itemSp = ",")
    {
        List<ixtador.Reward> _rewards = rewards;
        if (sorter != null)
        {
            _rewards = new List<ixtador.Reward>();
            _rewards.AddRange(rewards);

            _rewards.Sort(sorter);
        }

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        List<string> tmp_rewardStringList = new List<string>();
        foreach (ixtador.Reward reward in _rewards)
        {
            string rewardString = formater(reward);
            // Rewards that format to null or empty are skipped, and the separator goes only
            // between kept entries. Three rewards whose middle one formats to null give "a,c".
            if (string.IsNullOrEmpty(rewardString))
            {
                continue;
            }
            tmp_rewardStringList.Add(rewardString);
        }

        for (int i = 0; i < tmp_rewardStringList.Count; ++i)
        {
            builder.Append(tmp_rewardStringList[i]);

            if (i < tmp_rewardStringList.Count - 1)
            {
                builder.Append(itemSp);
            }
        }

        return builder.ToString();
    }



    #endregion


    #region 品质字符串相关

    /// <summary>
    /// Quality is a zero-based index: 0 to 6 map to the colors in order, and 7 or more falls back
    /// to C1.
    /// </summary>
    public static string GetColorByItemQuality(int quality)
    {
        string[] colorArray = new string[7] { GUIColors.C1,
                                              GUIColors.C4,
                                              GUIColors.C6,
                                              GUIColors.C7,
                                              GUIColors.C15,
                                              GUIColors.C8,
                                              GUIColors.C9 };
        if (quality < colorArray.Length)
        {
            return colorArray[quality];
        }
        else
        {
            return GUIColors.C1;
        }
    }

    /// <summary>
    /// Stone quality is one-based: 1 maps to C11 and 8 to C9. Anything above 8 falls back to C11.
    /// </summary>
    public static string GetColorByStoneQuality(int quality)
    {
        string[] colorArray = new string[8] { GUIColors.C11,
                                              GUIColors.C1,
                                              GUIColors.C4,
                                              GUIColors.C6,
                                              GUIColors.C7,
                                              GUIColors.C15,
                                              GUIColors.C5,
                                              GUIColors.C9 };
        if (quality <= colorArray.Length)
        {
            return colorArray[quality - 1];
        }
        else
        {
            return GUIColors.C11;
        }
    }

    /// <summary>
    /// Zero-based: 0 to 3 pick a color, and 4 or more falls back to C4.
    /// </summary>
    public static string GetColorByStarAttrQuality(int quality)
    {
        string[] colorArray = new string[4] { GUIColors.C4, GUIColors.C6, GUIColors.C7, GUIColors.C15 };
        if (quality < colorArray.Length)
        {
            return colorArray[quality];
        }
        else
        {
            return GUIColors.C4;
        }
    }

    /// <summary>
    /// One-based: 1 to 5 pick a color, and anything above 5 falls back to C1.
    /// </summary>
    public static string GetColorByTitleQuality(int quality)
    {
        string[] colorArray = new string[5] { GUIColors.C1, GUIColors.C4, GUIColors.C6, GUIColors.C7, GUIColors.C5 };
        if (quality <= colorArray.Length)
        {
            return colorArray[quality - 1];
        }
        else
        {
            return GUIColors.C1;
        }
    }



    /// <summary>
    /// One-based: 1 to 4 pick a color, and anything above 4 falls back to C4.
    /// </summary>
    public static string GetColorBySignQuality(int quality)
    {
        string[] colorArray = new string[4] { GUIColors.C4, GUIColors.C6, GUIColors.C7, GUIColors.C5 };
        if (quality <= colorArray.Length)
        {
            return colorArray[quality - 1];
        }
        else
        {
            return GUIColors.C4;
        }
    }

    #endregion

    public static string GetArmyPostByTitle(ixtador.ArmyTitle type)
    {
        // The map is rebuilt on each call. Titles other than the three listed return an empty
        // string.
        var map = new Dictionary<ixtador.ArmyTitle, string> { 
            { ixtador.ArmyTitle.CHAIRMAN, "会长"},
            { ixtador.ArmyTitle.VICE_CHAIRMAN, "副会长" },
            { ixtador.ArmyTitle.MEMBER, "成员" }
        };

        return map.ContainsKey(type) ? map[type] : string.Empty;
    }

    #region 时间（备注）


    /// <summary>
    /// 把时间戳转换成时间距离服务器当前时间有多长
    /// </summary>
    /// <param name="timestamp">时间戳</param>
    /// <returns></returns>
    public static string GetTimeSpan(int timestamp)
    {
        // The timestamp and the server clock are both compared in UTC, so the local time zone
        // cancels out. A timestamp in the past yields a positive span.
        System.DateTime time = LocalLogic.ConvertFromUnixTimestamp(timestamp);
        time = time.ToLocalTime();
        System.TimeSpan ts = PreStart.Instance.GetServerNow().ToUniversalTime() - time.ToUniversalTime();
        return GetTimeSpan(ts);
    }

    /// <summary>
    /// Picks a coarse "ago" label from the span's components, checking days, then hours, then
    /// minutes. Days 1-3 and hours 1-3 are shown exactly; larger values snap down to 3, 5 or 7. For
    /// example, 6 days gives the 5-day label and 10 days the 7-day label, while hours 7 to 23 all
    /// give the 7-hour label.
    /// </summary>
    public static string GetTimeSpan(System.TimeSpan ts)
    {
        if (ts.Days > 0)
        {
            if (ts.Days <= 3)
            {
                return ts.Days.ToString() + "天前";
            }
            else if (ts.Days > 3 && ts.Days <= 5)
            {
                return "3天前";
            }
            else if (ts.Days > 5 && ts.Days <= 7)
            {
                return "5天前";
            }
            else
            {
                return "7天前";
            }
        }
        else if (ts.Hours > 0)
        {
            if (ts.Hours <= 3)
            {
                return ts.Hours.ToString() + "小时前";
            }
            else if (ts.Hours > 3 && ts.Hours <= 5)
            {
                return "3小时前";
            }
            else if (ts.Hours > 5 && ts.Hours < 7)
            {
                return "5小时前";
            }
            else
            {
                return "7小时前";
            }
        }
        else if (ts.Minutes > 0)
        {
            // Up to 10 minutes shows the "just now" label, 11-30 the 10-minute label, and 31-59
            // the half-hour label.
            if (ts.Minutes <= 10)
            {
                return "刚刚";
            }
            else if (ts.Minutes > 10 && ts.Minutes <= 30)
            {
                return "10分钟前";
            }
            else
            {
                return "半小时前";
            }
        }
        // A span under one minute, or a negative span, also ends here and shows "just now".
        return "刚刚";
    }



    /// <summary>
    /// 根据经过的秒数来获取多久以前
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string GetBeforeTimeDes(int time)
    {
        // Treats time as seconds already elapsed and reuses the same buckets as the TimeSpan
        // overload.
        System.TimeSpan ts = System.TimeSpan.FromSeconds(time);
        return GetTimeSpan(ts);
    }

    #endregion

    #region 根据类型及等级拿到类型、品质、等级对应的字符串
    /// <summary>
    /// 根据等级得到颜色
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static string GetChestColorByLevel(int level)
    {
        // One-based: levels 1 to 5 pick a color, and anything above 5 falls back to C1.
        string[] colorArray = new string[5] { GUIColors.C1, GUIColors.C4, GUIColors.C6, GUIColors.C7, GUIColors.C2 };
        if (level <= colorArray.Length)
        {
            return colorArray[level - 1];
        }
        else
        {
            return GUIColors.C1;
        }
    }

    public static string GetActivityNameByLv(int lv)
    {
        // One-based: 1 to 4 pick an activity name, and anything above 4 gives an empty string.
        string[] colorArray = new string[4] { "公会捐献", "公会战", "食神", "公会BOSS" };
        if (lv <= colorArray.Length)
        {
            return colorArray[lv - 1];
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion


    #region 获取银币的字符串
    /// <summary>
    /// 获取金额的字符串
    /// </summary>
    /// <param name="money"></param>
    /// <returns></returns>
    public static string GetMoneyI32(int money)
    {
        return GetMoney((ulong)money);
    }

    /// <summary>
    /// 获取金额的字符串
    /// </summary>
    /// <param name="money"></param>
    /// <returns></returns>
    public static string GetMoney(ulong money)
    {
        // Above one hundred million, the value is shown in units of 亿 with one truncated decimal:
        // 123,456,789 gives yi 1 and wan 2, so "1.2亿". Exactly 100,000,000 is not above the
        // threshold and shows as "10000万".
        if (money > 100000000)
        {
            ulong yi = money / 100000000;
            ulong wan = (money - yi * 100000000) / 10000000;
            return string.Format("{0}.{1}亿", yi, wan);
        }
        else if (money > 10000)
        {
            // Above ten thousand, the value is divided by 10,000 and truncated, so 25,999 gives
            // "2万". 10,000 itself prints as "10000".
            return (money / 10000).ToString() + "万";
        }
        else
        {
            return money.ToString();
        }
    }
    #endregion

    #region 根据食物等级得到颜色

    public static string GetColorByFoodLv(int lv)
    {
        string[] colorArray = new string[5] { GUIColors.C1, GUIColors.C4, GUIColors.C6, GUIColors.C7, GUIColors.C2 };
        // Levels 1 to 5 pick a color. Anything outside that range, including 0 and negatives,
        // falls back to C1.
        int id = lv - 1;
        if (id >= 0 && id < colorArray.Length)
        {
            return colorArray[id];
        }
        else
        {
            return GUIColors.C1;
        }
    }
    #endregion

    #region 根据蛋糕等级得到颜色

    public static string GetColorByCakeLv(int lv)
    {
        string[] colorArray = new string[5] { GUIColors.C1, GUIColors.C4, GUIColors.C6, GUIColors.C7, GUIColors.C2 };
        // Same range rule as GetColorByFoodLv: levels 1 to 5 pick a color, and anything else
        // returns C1.
        int id = lv - 1;
        if (id >= 0 && id < colorArray.Length)
        {
            return colorArray[id];
        }
        else
        {
            return GUIColors.C1;
        }
    }
    #endregion

    public static string GetChatChannelName(int channel)
    {
        // Only channels 1 and 2 have names. Every other channel gives an empty string.
        switch (channel)
        {
            case 1:
                return "世界";
            case 2:
                return "公会";
            default:
                return string.Empty;
        }
    }

    public static string GetWeekDay(int i)
    {
        // There is no range check, so i outside 0 to 6 throws.
        return weekday[i];
    }

    public static string GetTimeString(float n)
    {
        // Truncates the fraction and does not wrap hours: 3725.9 gives 1 hour, 2 minutes and 5
        // seconds.
        int time = (int)n;
        int hour = 0, minute = 0, seconds = 0;
        hour = time / 3600;
        minute = (time % 3600) / 60;
        seconds = (time % 3600) % 60;
        string timeStr = string.Format("{0}小时{1}分{2}秒", hour, minute, seconds);
        return timeStr;
    }


    #region 历练兵书
    public static string GetColorOfAdventureToolName(int lv)
    {
        string[] colors = new string[5] { GUIColors.C1, GUIColors.C4, GUIColors.C6, GUIColors.C7, GUIColors.C2 };
        // Levels 1 to 4 index the array directly, so level 1 gets C4 rather than C1. Level 0 and
        // negatives return C1.
        if (lv > 0 && lv <= colors.Length)
        {
            return colors[lv];
        }
        return colors[0];
    }

    #endregion

    public static string GetEquipNameBySlot(int slot)
    {
        string[] names = new string[]
        {
            //0 : 武器
            "武器",
            //1 : 魂器
            "魂器",
            //2 : 头盔
            "头盔",
            //3 : 胸甲
            "胸甲",
            //4 : 鞋子
            "鞋子",
            //5 : 护符
            "护符"
         };
        // Only slots 0 to 5 are valid; any other slot throws.
        return names[slot];
    }

    #region 
    public static string GetMonstersInfoString(int stageid)
    {
        List<StageData> stages = new List<StageData>();
        // Wraps the single stage in a list, so both overloads share one counting path.
        stages.Add(Globals.Instance.StageTable.GetStage(stageid));
        return GetMonstersInfoString(stages);
    }

    /// <summary>
    /// Counts how often each monster job id appears across battles 1 to 3 of every given stage. It
    /// then writes one line per distinct id with name, level and count; a monster placed in two
    /// battles shows "x2". Line order follows dictionary enumeration, not stage order.
    /// </summary>
    public static string GetMonstersInfoString(List<StageData> stages)
    {
        Dictionary<int, int> s1 = new Dictionary<int, int>();

        foreach (StageData s in stages)
        {
            for (int i = 1; i <= 3; i++)
            {
                List<int> monsters = Globals.Instance.BattleSceneTable.GetJobIdsBySceneIDAndBattleID(s.m_id, i);
                foreach (int m in monsters)
                {
                    int count = 0;
                    // TryGetValue leaves count at 0 for a new id, so the first sighting stores 1.
                    s1.TryGetValue(m, out count);
                    ++count;
                    s1[m] = count;
                }
            }
        }

        System.Text.StringBuilder b = new System.Text.StringBuilder();
        foreach (KeyValuePair<int, int> p in s1)
        {
            MonsterData m = Globals.Instance.MonsterTable.GetMonster(p.Key);
            b.AppendFormat("{0}{1}级x{2}\n", m.m_name, m.m_level, p.Value);
        }

        return b.ToString();
    }

    #endregion

    #region 战斗失败时，提示玩家
    public static string GetBattleFailDesByType(ixtador.Enums.UILockType lockType)
    {
        Dictionary<ixtador.Enums.UILockType, string> map = new Dictionary<ixtador.Enums.UILockType, string>()
        {
            {ixtador.Enums.UILockType.RIGIST, "强化装备：可以提升装备的基础属性。"},
            {ixtador.Enums.UILockType.USE_DROP, "使用卷轴：可以提升角色的基础数值。"},
            {ixtador.Enums.UILockType.GROW, "角色培养：可以提升角色的基础数值。"},
            {ixtador.Enums.UILockType.ARM_LVELUP, "强化伙伴：可以提升伙伴的技能伤害。"},
            {ixtador.Enums.UILockType.MONSTER_SKILLUP, "升级技能：可以强化技能的伤害。"},
            {ixtador.Enums.UILockType.CHANGE_EQUIP, "调整神装：可以加强攻击或防御能力。"},             
            {ixtador.Enums.UILockType.HOLE_EQUIP, "宝石镶嵌：可以大幅提升装备附加属性。"},
            {ixtador.Enums.UILockType.COMPOUND, "附魔装备：可以大幅提升装备附加属性。"},              
        };

        // Only the eight listed lock types have a hint. Any other type throws
        // KeyNotFoundException.
        return map[lockType];
    }

    #endregion

    #region 战斗中弹出Tips
    /// <summary>
    /// 使用物品，是药品，是箱子
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public static string GetUseItemTip(int itemId, int count)
    {
        // Stays empty when the item type is not handled or no branch produces text.
        string strTip = string.Empty;
        //先判断是什么类型
        ItemData data = Globals.Instance.ItemTable.GetItem(itemId);
        //药品类型的，得到药品的属性，显示出
        if (data.m_itemType == ixtador.Enums.ItemType.CONSUMABLE)
        {
            DrugData drugData = Globals.Instance.DrugTable.GetDataById(itemId);
            Dictionary<int, int[]> drugValue = Globals.PPM.m_drugs;
            // m_drugs maps an attribute type to per-level use counts. The drug level is checked to
            // be a valid one-based index into that array before the count is read.
            if (drugValue.ContainsKey((int)(drugData.m_attrType)) && drugData.m_level > 0 && drugData.m_level <= drugValue[(int)(drugData.m_attrType)].Length)
            {
                int times = drugValue[(int)(drugData.m_attrType)][drugData.m_level - 1];
                int value = drugData.GetValueByCount(times);
                //差值表示使用药品后，属性增加的值
                int value1 = drugData.GetValueByCount(times - 1);
                // The tip shows the gain from the latest use: the value after times uses minus the
                // value after times - 1. When that gain is zero or negative, no text is produced.
                if (value > value1)
                {
                    int diff = value - value1;
                    strTip = string.Format("{0}服用了{1}{2}，增加{3}{4}点{5}", GUIColors.C1, drugData.m_name, GUIColors.C1, GUIColors.C4, diff, DES_OF_TYPE[(int)(drugData.m_attrType)]);
                }
            }
        }
        else if (data.m_itemType == ixtador.Enums.ItemType.TREASURE)
        {
            TreasureData t = Globals.Instance.TreasureTable.GetDate(itemId);
            if (t != null)
            {
                //物品名称
                //原始描述
                //获取银币
                //获取荣誉
                strTip += GUIColors.C1 + "打开了" + data.m_name + GUIColors.C1 + "，获得了";
                // Money, honor and fame are listed only when positive, followed by the treasure's
                // description.
                if (t.m_money > 0)
                {
                    strTip += GUIColors.C1 + t.m_money + "银币";
                }
                if (t.m_honor > 0)
                {
                    strTip += GUIColors.C1 + "、" + GUIColors.C5 + t.m_honor + "荣誉";
                }
                if (t.m_fame > 0)
                {
                    strTip += GUIColors.C1 + "、" + GUIColors.C5 + t.m_fame + "声望";
                }
                strTip += GUIColors.C1 + "、" + t.m_des;
            }
        }
        else if (data.m_itemType == ixtador.Enums.ItemType.NORMAL_CONSUME)
        {
            int costK = data.m_costK;
            int costB = data.m_costB;
            // The per-use amount grows linearly with the player's level. costK 10, level 30 and
            // costB 5 give 350, and count 3 then shows 1050.
            int num = costK * (Globals.PPM.m_parentPro.m_level + costB);
            if (data.m_costType == "CostType_Exp")
            {
                strTip = string.Format("{0}使用了{1}{2} x{5}，增加人物{3}{4}经验", GUIColors.C1, data.m_name, GUIColors.C1, GUIColors.C4, num * count, count);
            }
            else if (data.m_costType == "CostType_PetExp")
            {
                strTip = string.Format("{0}使用了{1}{2} x{5}，增加伙伴{3}{4}经验", GUIColors.C1, data.m_name, GUIColors.C1, GUIColors.C4, num * count, count);
            }
            else if (data.m_costType == "CostType_Money")
            {
                strTip = string.Format("{0}使用了{1}{2} x{5}，增加{3}{4}银币", GUIColors.C1, data.m_name, GUIColors.C1, GUIColors.C1, num * count, count);
            }
            else if (data.m_costType == "CostType_Honor")
            {
                strTip = string.Format("{0}使用了{1}{2} x{5}，增加{3}{4}荣誉", GUIColors.C1, data.m_name, GUIColors.C1, GUIColors.C4, num * count, count);
            }
            else if (data.m_costType == "CostType_Cast")
            {
                // For this cost type, costB is a duration in seconds shown as whole hours, so 5400
                // gives 1.
                int h = data.m_costB / 3600;
                strTip = string.Format("{0}使用了{1}{2}，持续时间{3}{4}", GUIColors.C1, data.m_name, GUIColors.C1, GUIColors.C4, h + "小时");
            }
        }
        return strTip;
    }
    #endregion

    public static string GetDiscountNameByType(DiscountType type)
    {
        if (m_discountTypeName.ContainsKey(type))
        {
            return m_discountTypeName[type];
        }
        return string.Empty;
    }

    #region 活动中心--团战乱斗

    public static string GetDiscountTime(int halfTimes)
    {
        // halfTimes counts half-hour slots from midnight: 15 gives "7:30" and 16 gives "8:00".
        int hour = halfTimes / 2;
        string min = (halfTimes % 2 == 0) ? "00" : "30";
        return hour + ":" + min;
    }

    public static string GetJobNameByJobId(int jobID)
    {
        // Job ids 1 to 4 each map to a fixed name. Any other id falls back to the name used for 1.
        if (jobID == 1)
        {
            return "titan";
        }
        else if (jobID == 2)
        {
            return "fashi";
        }
        else if (jobID == 3)
        {
            return "kuangzhan";
        }
        else if (jobID == 4)
        {
            return "mogong";
        }
        return "titan";
    }
    #endregion

    public static string GetColorByDuelId(int id)
    {
        string[] colors = new string[]{
            GUIColors.C1,
            GUIColors.C4,
            GUIColors.C6,
            GUIColors.C7,
            GUIColors.C15
        };

        // Ids 1 to 5 pick a color; anything else returns the first color.
        if (id >= 1 && id <= colors.Length)
        {
            return colors[id - 1];
        }
        else
        {
            return colors[0];
        }
    }

    /// <summary>
    /// Concatenates a fixed prefix, a group part, a board part chosen by bFirst, and a round part.
    /// States 6-15 and 19-28 form the two groups, and matching rounds sit 13 apart, so 8 and 21
    /// both give the 16-player round. A state inside a group that has no case, such as 7, gets no
    /// round part; a state outside both groups gets neither part.
    /// </summary>
    public static string GetGodRewardByState(int state, bool bFirst)
    {
        string ui = "天神争霸赛-";
        string jie = string.Empty;
        string godjie = string.Empty;
        string feng = string.Empty;
        if (state >= 6 && state <= 15)
        {
            jie = "服内争霸赛-";
        }
        else if (state >= 19 && state <= 28)
        {
            jie = "跨服争霸赛-";
        }
        if (bFirst)
        {
            godjie = "获得天神榜";
        }
        else
        {
            godjie = "获得地煞榜";
        }
        switch (state)
        {
            case 6:
            case 19:
                feng = "32强";
                break;
            case 8:
            case 21:
                feng = "16强";
                break;
            case 10:
            case 23:
                feng = "8强";
                break;
            case 12:
            case 25:
                feng = "4强";
                break;
            case 14:
            case 27:
                feng = "亚军";
                break;
            case 15:
            case 28:
                feng = "冠军";
                break;
        }
        return ui + jie + godjie + feng;
    }
}
