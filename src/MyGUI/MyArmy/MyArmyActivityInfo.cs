/*
 * Shows the guild's level and experience progress, plus a row of activity buttons. Each button
 * reveals a description saying whether the guild level unlocks that activity. Start hides the
 * description and highlight, then requests guild info. NotifyArmyBase stores the received ArmyBase
 * and calls SetActivityMess, which fills the level texts and builds or reuses the buttons.
 * SetActivityMess reuses buttons made earlier and replaces their click handlers, so it can run
 * more than once.
 */
using ixtador;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyArmyActivityInfo : UI_MyArmyTabContent
{
    UIProgressBar m_progressBar;
    SpriteText m_level;
    SpriteText m_exp;
    SpriteText m_text2;

    //公会信息
    ArmyBase m_base;

    //公会活动按钮高亮
    PackedSprite m_highLightT;

    UIButton m_juanxian;
    SpriteText m_nameDes;

    public UIButton[] m_activityBtnPrefabs = new UIButton[10] ;
    /// <summary>
    /// Each entry pairs the guild level needed to unlock an activity with a format string whose {0}
    /// receives the lock state text.
    /// </summary>
    private ArmyDescribe[] m_armyDes = new ArmyDescribe[] {
        new ArmyDescribe(1,"公会物资领取\t{0}\n每日可以从公会领取物资宝箱"),
        new ArmyDescribe(1,"公会战\t{0}\n每周开启一次，冠军和亚军公会可以获得宝箱奖励"),
        new ArmyDescribe(2,"公会祝福\t{0}\n使得公会成员在通关副本时获得额外银币加成"),
        new ArmyDescribe(3,"食神\t{0}\n和公会成员齐心协力做蛋糕，获得大量声望,蛋糕等级越高，获得的奖励越多"),
        new ArmyDescribe(4,"公会BOSS\t{0}\n击杀公会BOSS，参与者可以获得大量银币和声望"),
   };
    //公会按钮列表
    List<UIButton> buttList = new List<UIButton>();

    protected override void Awake()
    {
        base.Awake();

        GetComp<SpriteText>("text1").Text = GUIColors.C1 + "当前公会等级 ";
        m_text2 = GetComp<SpriteText>("text2");
        m_progressBar = GetComp<UIProgressBar>("bar");
        m_exp = GetComp<SpriteText>("exp");
        m_level = GetComp<SpriteText>("level");
        m_nameDes = GetComp<SpriteText>("des");
        m_highLightT = GetComp<PackedSprite>("activityBtnTex");
    }
    protected override void Start()
    {
        base.Start();
        m_highLightT.Hide(true);
        m_nameDes.Hide(true);

        int armyId = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_armyID;
        NetSender.Instance.SendGetArmyList(GetArmyType.INFO, 1, armyId);
    }

    public override void NotifyArmyBase(ArmyBase baseInfo)
    {
        m_base = baseInfo;
        SetActivityMess();
    }

    private void SetActivityMess()
    {
        int nCurExp = m_base.m_exp;
        // Below level 10 the target is the table entry for the current level. For example, 150
        // experience against a target of 200 shows 150/200, a bar at 0.75 and 50 more needed.
        int lvExp = GetArmyLvExp(m_base.m_level);

        m_level.Text = GUIColors.C5 + m_base.m_level + "级";
        if (m_base.m_level < 10)
        {
            m_text2.Text = GUIColors.C1 + "还需要" + (lvExp - nCurExp) + "经验，您的公会将升到" + (m_base.m_level + 1) + "级";
            m_exp.Text = GUIColors.C1 + nCurExp + "/" + lvExp;
            m_progressBar.Value = nCurExp / (lvExp + 0.0f);
        }
        else
        {
            m_text2.Text = GUIColors.C1 + "您的公会已达最高级";
            m_exp.Text = lvExp + "/" + lvExp;
            m_progressBar.Value = 1;
        }
        //添加按钮
        for (int i = 0; i < m_armyDes.Length; ++i)
        {
            // The copy gives each click handler its own index; capturing i would leave every
            // handler seeing the loop's final value.
            int index = i;
            if (index >= m_activityBtnPrefabs.Length) break;

            // Each button is instantiated once from the matching prefab and kept in buttList, so
            // later calls only reposition and rebind it. A failed instantiate stops the loop.
            if (index >= buttList.Count)
            {
                UIButton temp = UnityEngine.Object.Instantiate(m_activityBtnPrefabs[index]) as UIButton;

                if (temp == null) break;
                buttList.Add(temp);
            }

            buttList[index].transform.parent = this.transform;
            // Integer division truncates toward zero, so indices 0 to 5 land on the row at y -300.
            // With the five entries here, all sit on that row at x 400, 520, 640, 760 and 880.
            if ((index - 1) / 5 < 1)
                buttList[index].transform.localPosition = new Vector3(400 + index % 5 * 120 , -300, -2);
            else
                buttList[index].transform.localPosition = new Vector3(400 + index % 5 * 120, -500, -2);


            buttList[index].SetValueChangedDelegate((obj) =>
            {
                m_nameDes.Hide(false);
                // An entry is unlocked once the guild level reaches its level. A level 3 guild
                // opens a level 3 entry since 4 > 3; a level 2 guild does not.
                if (m_base.m_level + 1 > m_armyDes[index].level)
                {
                    m_nameDes.Text = GUIColors.C1 + string.Format(m_armyDes[index].describe, "(已解锁)");
                }
                else
                {
                    m_nameDes.Text = GUIColors.C1 + string.Format(m_armyDes[index].describe, "(未解锁，需" + m_armyDes[index].level + "级公会)");
                }
                m_highLightT.Hide(false);
                m_highLightT.transform.position = new Vector3(obj.transform.position.x - 0.5f, obj.transform.position.y + 4.6f, obj.transform.position.z);
            });

        }
    }


    /// <summary>
    /// Returns the experience target for a level: the table entry at that index below 10, otherwise
    /// the table's last entry, which the max-level branch shows as full.
    /// </summary>
    private int GetArmyLvExp(int lv)
    {
        int result = 0;
        if (lv < 10)
            result = SD.ARMY_EXP[lv];
        else
            result = SD.ARMY_EXP[SD.ARMY_EXP.Length - 1];
        return result;
    }

    protected override void Update()
    {
        base.Update();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
