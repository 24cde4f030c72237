/*
 * Shows one reward entry as a button whose prefab and click action depend on a JiangLi_Type. Awake
 * indexes the button prefabs by name. SetData stores the callback and any extra id from data[2].
 * SetButton then destroys the previous button, clones the prefab for the type and wires a click
 * handler. In most cases the handler sends SendUseDaily with either a fixed id or a stored one and
 * then calls the callback with the type. The MeiRiQianDao handler clones a UI_QianDao instead of
 * sending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MWGridListItem_JiangLi : MWGridListItem
{
    public UIButton[] m_btnPrefabs;
    public UI_QianDao m_qianDaoPrefab;
    private UIButton m_btn;
    private Action<JiangLi_Type> m_callback;
    private Dictionary<string, UIButton> m_btnPrefabMap;
    private int m_bossRewardId;
    private int m_daliyType;

    protected override void Awake()
    {
        base.Awake();
        m_btnPrefabMap = new Dictionary<string, UIButton>();
        Array.ForEach(m_btnPrefabs, delegate(UIButton b)
        {
            // Keys are the prefab names without their first four characters, so each name needs
            // four leading characters followed by a JiangLi_Type name; two prefabs with the same
            // remainder make Add throw.
            m_btnPrefabMap.Add(b.name.Substring(4), b);
        });
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
    }

    public override void SetData(object[] data)
    {
        // data[0] arrives boxed as an int and is cast to the enum.
        JiangLi_Type t = (JiangLi_Type)((int)data[0]);
        m_callback = (Action<JiangLi_Type>)data[1];

        // BossJiangLi requires data[2] and stores it as the reward id. The check below then stores
        // the same value in m_daliyType, so both fields hold it.
        if (t == JiangLi_Type.BossJiangLi)
        {
            m_bossRewardId = (int)data[2];
        }
        // Other types may pass only two elements. data[2] is read only when it is present;
        // otherwise m_daliyType keeps its earlier value.
        if (data.Length >= 3)
        {
            m_daliyType = (int)data[2];
        }
        SetButton(t);
    }

    public override void OnSelect()
    {
    }

    public override void OnDeselect()
    {
    }

    public override UnityEngine.Rect ClippingRect
    {
        set
        {
        }
    }

    void SetButton(JiangLi_Type t)
    {
        // A reused item replaces its old button instead of adding another one.
        if (m_btn != null)
        {
            GameObject.Destroy(m_btn.gameObject);
        }
        // The lookup throws KeyNotFoundException when no prefab name matches this type's name.
        m_btn = GameObject.Instantiate(m_btnPrefabMap[t.ToString()]) as UIButton;
        m_btn.transform.parent = base.transform;
        m_btn.transform.localPosition = Vector3.zero;
        // Each handler captures t. The BossJiangLi and HuoDongJiangLi handlers read m_bossRewardId
        // and m_daliyType only when clicked, so they use the values from the latest SetData. A
        // type not listed here gets a button with no handler.
        switch (t)
        {
            case JiangLi_Type.XinShouJiangLi:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(1009);
                    m_callback(t);
                });
                break;
            case JiangLi_Type.ShangXianJiangLi:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(1008);
                    m_callback(t);
                });
                break;
            case JiangLi_Type.ZaiXianJiangLi:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(1010);
                    m_callback(t);
                });
                break;
            case JiangLi_Type.PaiMingJiangLi:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(1000);
                    m_callback(t);
                });
                break;
        	case JiangLi_Type.MeiRiQianDao:
		        m_btn.SetValueChangedDelegate(delegate(IUIObject o)
		        {
                    UI_QianDao qd = GameObject.Instantiate(m_qianDaoPrefab) as UI_QianDao;
		            m_callback(t);
		        });
			    break;
            case JiangLi_Type.BossJiangLi:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(m_bossRewardId);
                    m_callback(t);
                });
                break;
            case JiangLi_Type.JunTuanZhanJiangLi:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(1017);
                    m_callback(t);
                });
                break;
            case JiangLi_Type.TiLiJiangLi:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(1024);
                    m_callback(t);
                });
                break;
            case JiangLi_Type.XinShouLiBao:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(1028);
                    m_callback(t);
                });
                break;
            case JiangLi_Type.HuoDongJiangLi:
                 m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(m_daliyType);
                    m_callback(t);
                });
                break;
            case JiangLi_Type.ShouChongJiangLi:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(1022);
                    m_callback(t);
                });
                break;
            case JiangLi_Type.ZhengBaZhanJiangLi:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(1033);
                    m_callback(t);
                });
                break;
            case JiangLi_Type.JueDouJiangLi:
                m_btn.SetValueChangedDelegate(delegate(IUIObject o)
                {
                    NetSender.Instance.SendUseDaily(1032);
                    m_callback(t);
                });
                break;
        }
    }
}
