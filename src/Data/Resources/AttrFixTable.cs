/*
 * Stores a per-level divisor for each of six attribute types and converts between a raw value and
 * a rate in both directions. Each config row adds six entries under the key type × 1000 + level. A
 * level or type with no entry uses the fallback 3000.
 */
using System.Collections.Generic;
using ixtador;
using UnityEngine;

public class AttrFixTable : MonoBehaviour {

    //属性类型*1000+等级作为key
    [HideInInspector]
    private Dictionary<int, int> m_attrFixDict;

    void Awake()
    {
        m_attrFixDict = new Dictionary<int, int>();
    }

    public void InitData() {
        TextAsset configText = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto",
            "AttrFixConfig" + Constant.Data.DATA_FILE_EXTENSION);
        ProtoData<AttrFixConfig> pd = new ProtoData<AttrFixConfig>(configText.bytes);
        for (int i = 0; i < pd.Count; i++)
        {
            AttrFixConfig data = pd[i];
            // Each row adds six keys, types 50 to 55. A repeated level in the config throws on the
            // first Add.
            m_attrFixDict.Add(GetKey(data.level,50),data.hit);
            m_attrFixDict.Add(GetKey(data.level,51),data.cri);
            m_attrFixDict.Add(GetKey(data.level,52),data.par);
            m_attrFixDict.Add(GetKey(data.level,53),data.dod);
            m_attrFixDict.Add(GetKey(data.level,54),data.res);
            m_attrFixDict.Add(GetKey(data.level,55),data.pen);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        
    }

    /// <summary>
    /// Level 7 with type 52 gives key 52007. Keys stay distinct only while lv10 is below 1000.
    /// </summary>
    private int GetKey(int lv10, int extType) {
        return extType*1000 + lv10;
    }

    /// <summary>
    /// This is the inverse of GetAttrFixValue: with a stored 2000, a rate of 0.25 gives 500. The
    /// result is truncated toward zero.
    /// </summary>
    public int GetReversValue(int lv10, int extType, float rate) {
        int temp = 3000;
        int key = GetKey(lv10, extType);
        if (m_attrFixDict.ContainsKey(key)) {
            temp = m_attrFixDict[key];
        }
        return (int)(rate*temp);
    }

    public float GetAttrFixValue(int lv10, int extType, float value){
        int temp = 3000;
        int key = GetKey(lv10, extType);
        if (m_attrFixDict.ContainsKey(key)) {
            temp = m_attrFixDict[key];
        }
        // Float division: a value of 500 with a stored 2000 gives 0.25. The fallback keeps the
        // divisor from being zero when no entry exists.
        return value/temp;
    }
}
