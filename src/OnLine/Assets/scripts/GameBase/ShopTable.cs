/*
 * Turns each ShopConfig row into a ShopData with its shop type, town and item list, and finds a
 * shop by town ID and shop type with a linear scan that returns the first match or null.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class ShopData
{
    public Enums.NPCFuncType m_ShopType;
    public int m_townID;
    public List<int> m_itemIDs;
    public ShopData()
    {
        m_itemIDs = new List<int>();
    }
    public void ParseShop(ShopConfig data)
    {
        m_ShopType = data.shopType;
        m_townID = data.townId;
        for (int i = 1; i <= 30; i++)
        {
            // Reads properties itemID1 to itemID30 by reflection; the first 0 ends the list, so
            // IDs after a zero are ignored.
            int itemID = (int)data.GetType().GetProperty("itemID" + i.ToString()).GetValue(data, null);
            if (itemID == 0) break;
            m_itemIDs.Add(itemID);
        }
    }
}

public class ShopTable : MonoBehaviour
{

    private List<ShopData> m_shopDatas;

    void Awake()
    {
        m_shopDatas = new List<ShopData>();
    }

    public void InitData()
    {
        TextAsset asset = Globals.Instance.BundleManager.LoadResource<TextAsset>("ClientProto", "ShopConfig.protodata", false);
        ProtoData<ShopConfig> shopDataArray = new ProtoData<ShopConfig>(asset.bytes);
        for (int i = 0; i < shopDataArray.Count; i++)
        {
            ShopConfig data = shopDataArray[i];
            ShopData shopData = new ShopData();
            shopData.ParseShop(data);
            m_shopDatas.Add(shopData);
        }
    }

    void Update()
    {
    }

    //用TownID和ShopType就可以找出对应的ShopData
    public ShopData GetShopDataByTownIDAndShopType(int townId, Enums.NPCFuncType shopType)
    {
        // If two rows share town and type, the one loaded earlier wins.
        for (int j = 0; j < m_shopDatas.Count; j++)
        {
            ShopData shopData = m_shopDatas[j];
            if (shopData.m_townID == townId && shopType == shopData.m_ShopType)
            {
                return shopData;
            }
        }
        return null;
    }
}
