/*
 * Pet detail page. Awake finds the 12 attribute labels, the exp bar, the name, level and type
 * labels, creates the icon and wires three buttons: deploy, release and recall
 * (SendSetBattlePet(-1)). SetData stores the pet and fills every field; SetMessage also picks the
 * buttons by whether this pet is the current battle pet.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetAttrPrefab : MWGUIPageMobile
{
    public GameObject m_iconPrefab;
    public UIButton m_battleBtn;

    UIButton m_dismissBtn;
    UIButton m_zhaoHuiBtn;
    MWProgressBar m_bar;
    SpriteText m_nameT;
    SpriteText m_lvT;
    SpriteText m_typeT;
    MWIconSprite m_iconT;

    SpriteText m_expText;
    PetInfo m_nowPet;

    SpriteText[] m_attr = new SpriteText[12];

    protected override void Awake()
    {
        base.Awake();

        Transform messageT = transform.Find("message");
        for (int i = 0; i < m_attr.Length; i++)
        {
            m_attr[i] = messageT.Find("attr/attr" + i).GetComponent<SpriteText>();
        }
        m_bar = messageT.Find("bar/bar").GetComponent<MWProgressBar>();
        m_expText = m_bar.transform.parent.Find("text").GetComponent<SpriteText>();

        // This lookup replaces whatever m_battleBtn held as a public field.
        m_battleBtn = messageT.Find("btn1").GetComponent<UIButton>();
        m_dismissBtn = messageT.Find("btn2").GetComponent<UIButton>();
        m_zhaoHuiBtn=messageT.Find("btn3").GetComponent<UIButton>();

        m_nameT = GetComp<SpriteText>("name");
        m_lvT = GetComp<SpriteText>("lv");
        m_typeT = GetComp<SpriteText>("type");
        GameObject go = (GameObject)Instantiate(m_iconPrefab);
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(389, -114, -0.1f);
        m_iconT = go.GetComponent<MWIconSprite>();

        m_battleBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            // All three buttons share the WAITTYPE_SetPet lock, so any pending pet request blocks
            // the other two; a tap then only shows the network-delay hint.
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_SetPet))
            {
                ErrorHint.AddNetworkDelay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_SetPet);
                NetSender.Instance.SendSetBattlePet(m_nowPet.m_petID);
            }            
        });

        m_dismissBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_SetPet))
            {
                ErrorHint.AddNetworkDelay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_SetPet);
                NetSender.Instance.SendReleasePet(m_nowPet.m_petID);
            }            
        });

        m_zhaoHuiBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_SetPet))
            {
                ErrorHint.AddNetworkDelay();
            }
            else
            {
                Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_SetPet);
                // This button is shown only while this pet is the battle pet, and it sends -1
                // instead of a pet id.
                NetSender.Instance.SendSetBattlePet(-1);
            } 
        });
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    public void SetData(PetInfo pi)
    {
        m_nowPet = pi;
        SetMessage(m_nowPet);
        m_iconT.SetIcon(pi.m_data.m_icon);
        m_nameT.Text = GUIColors.C5 + pi.m_data.m_name;
        m_lvT.Text = string.Format("{0}LV {1}级", GUIColors.C5, pi.m_level);
        m_typeT.Text = pi.m_data.GetTypeDes();
    }

    void SetMessage(PetInfo pet)
    {
        // types and values are parallel arrays, where position i pairs an attribute type with the
        // pet's value. Their length of 12 must match m_attr.
        int[] types = new int[]
        {
            (int)EntityAttributeType.PET_GONGGJIJI,(int)EntityAttributeType.PET_WUMOGONGJI_ZIZHI,
            (int)EntityAttributeType.PET_MOFAGONGJIJI,(int)EntityAttributeType.PET_MOGONGJI_ZIZHI,
            (int)EntityAttributeType.PET_MINGZHONG_JIJI,(int)EntityAttributeType.PET_MINGZHONG_ZIZHI,
            (int)EntityAttributeType.PET_BAOJI_JIJI,(int)EntityAttributeType.PET_BAOJI_ZIZHI,
            (int)EntityAttributeType.PET_POJI_JIXI,(int)EntityAttributeType.PET_POJI_ZIZHI,
            (int)EntityAttributeType.PET_SUDU_JIXI,(int)EntityAttributeType.PET_SUDU_ZIZHI
        };
        float[] values = new float[]
        {
            pet.WuLiGongJi,pet.WuGongZiZhi,
            pet.MoFaGongJi,pet.MoGongZiZhi,
            pet.MingZhong,pet.MingZhongZiZhi,
            pet.BaoJi,pet.BaojiZiZhi,
            pet.PoJi,pet.PoJiZiZhi,
            pet.GongSu,pet.JiaSuZiZhi
        };

        Dictionary<int, string> dict = MWGUIStringUtility.DES_OF_TYPE;
        for (int i = 0; i < m_attr.Length; i++)
        {
            int type = types[i];
            float value = values[i];
            // The label comes from DES_OF_TYPE, and its indexer throws KeyNotFoundException for a
            // missing type; the value is formatted by GetValueOfType.
            m_attr[i].Text = GUIColors.C1 + dict[type] + "    " + GUIColors.C5 + MWGUIStringUtility.GetValueOfType(type,value);
        }

        // If this pet is the battle pet, recall shows, deploy hides and release is disabled. If
        // another pet battles or none does, deploy shows, recall hides and release is enabled.
        PetInfo battlePet = Globals.PPM.GetBattlePet();
        if (battlePet != null)
        {
            if (m_nowPet.m_petID == battlePet.m_petID)
            {
                m_zhaoHuiBtn.Hide(false);
                m_battleBtn.Hide(true);
                m_dismissBtn.controlIsEnabled = false;
            }
            else
            {
                m_zhaoHuiBtn.Hide(true);
                m_battleBtn.Hide(false);
                m_dismissBtn.controlIsEnabled = true;
            }
        }
        else
        {
            m_battleBtn.Hide(false);
            m_zhaoHuiBtn.Hide(true);
            m_dismissBtn.controlIsEnabled = true;
        }

        int nowExp = pet.m_exp;
        // Fraction is current exp over the exp needed for the next level. Example: 30 of 120 gives
        // 0.25 and "30/120". A needExp of 0 gives infinity or NaN, not an exception.
        int needExp = Globals.Instance.ExpTable.GetNeedExp(pet.m_level + 1);
        m_bar.Value = (float)nowExp / (float)needExp;
        m_expText.Text = GUIColors.C1 + nowExp + "/" + needExp;
    }
}
