/*
 * Shows one stone as an icon plus a labelled button, and turns a click on that button into a
 * server request. SetData stores the stone and its slot index, and the click handler later sends
 * that index. A quality-1 stone is sold. Any other stone is picked up, but only after
 * CheckBagSpace finds a free bag slot. Both requests share the WAITTYPE_StoneHole wait lock, so
 * clicking again before it clears only shows a network delay hint.
 */
using UnityEngine;
using System.Collections.Generic;

public class StonePrefab1 : MonoBehaviour
{
    public PackedSprite m_iconPrefab;
    private PackedSprite m_icon;
    private UIButton m_btn;

    private StoneData m_stone;

    private int m_index;

    private void Awake()
    {
        m_icon = Instantiate(m_iconPrefab) as PackedSprite;
        m_icon.transform.parent = transform;
        m_icon.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        m_btn = transform.Find("btn").GetComponent<UIButton>();
    }

    void Start()
    {
        //-------------------
        m_btn.SetValueChangedDelegate((ui) =>
        {
            // m_stone and m_index come from SetData, so SetData has to run before the button is
            // clicked.
            if (m_stone.m_quality == 1)
            {
                if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneHole))
                {
                    ErrorHint.AddNetworkDelay();
                }
                else
                {
                    Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneHole);

                    NetSender.Instance.SendSellStone(m_index);
                }
            }
            else
            {
                if (CheckBagSpace())
                {
                    if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneHole))
                    {
                        ErrorHint.AddNetworkDelay();
                    }
                    else
                    {
                        Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneHole);

                        NetSender.Instance.SendPickupStone(m_index);
                    }
                }
                else
                {
                    Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "背包满了",
                        MessageBoxMobile.ButtonType.OK, MessageBoxMobile.IconType.Icon1, MessageBoxMobile.OptionType.Option1, null, null);
                }
            }
        });
        //-------------------
    }
    void Update()
    {

    }
    public void SetData(StoneData data, int index)
    {
        m_stone = data;
        m_index = index;
        m_icon.PlayAnim(data.m_icon);
        m_btn.Text = MWGUIStringUtility.GetColorByStoneQuality(data.m_quality) + data.m_name;
    }
    /// <summary>
    /// A slot counts as used when its index is a key in m_stoneBags, and any unlocked index from 0
    /// to m_totalBagCount-1 with no key is free. Example: 3 unlocked slots with keys {0,1} returns
    /// true at index 2, and a count of zero returns false.
    /// </summary>
    private bool CheckBagSpace()
    {
        Dictionary<int, int> others = Globals.PPM.m_stoneBags;
        int unLockCount = Globals.PPM.m_totalBagCount;
        for (int i = 0; i < unLockCount; i++)
        {
            if (!others.ContainsKey(i))
            {
                return true;
            }
        }
        return false;
    }
}
