/*
 * Side panel that slides in from the left screen edge and shows boss damage standings. Start parks
 * it 375 units past the left edge, closed. Its button disables itself and starts DoOpenClose,
 * which eases x toward the other position over 0.5 seconds and then flips m_isOpen, re-enables the
 * button and sets the arrow animation. Disabling the button stops a second tap from starting an
 * overlapping slide. SetBossInfo rebuilds the label from a BossInfo: first the player's share,
 * then up to ten entries sorted by rank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BossBattleInfoPanel : MonoBehaviour
{
    public UIButton m_btn;

    public PackedSprite m_arrow;

    public MWSuperLabel m_text;

    private float m_closeX;

    private float m_openX;

    private bool m_isOpen;

    private void Awake()
    {
    }

    private void Start()
    {
        // Closed sits 375 units beyond the left edge; open sits flush with it.
        this.m_closeX = -MWGUIManagerMobile.ScreenHalfSize.x - 375f;
        this.m_openX = -MWGUIManagerMobile.ScreenHalfSize.x;
        base.transform.localPosition = new Vector3(this.m_closeX, MWGUIManagerMobile.ScreenHalfSize.y - 150f, 0f);
        this.m_isOpen = false;
        this.m_btn.SetValueChangedDelegate(delegate(IUIObject o)
        {
            this.m_btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            base.StartCoroutine(this.DoOpenClose());
        });
    }

    private void Update()
    {
    }

    private IEnumerator DoOpenClose()
    {
        Vector3 targetpos = base.transform.localPosition;
        float startx = targetpos.x;
        if (this.m_isOpen)
        {
            targetpos.x = this.m_closeX;
        }
        else
        {
            targetpos.x = this.m_openX;
        }
        float currentX = startx;
        // The easing enumerator is stepped by hand once per frame below; its callback writes each
        // eased value into currentX.
        IEnumerator ie = GUIHelpers.EaseFloatFromTo(EZAnimation.EASING_TYPE.QuarticOut, startx, targetpos.x, 0.5f, delegate(float f)
        {
            currentX = f;
        });
        while (true)
        {
            // Applies currentX before stepping, so the first frame holds the start position and
            // the last eased value is applied before the loop exits.
            targetpos.x = currentX;
            base.transform.localPosition = targetpos;
            if (!ie.MoveNext())
            {
                break;
            }
            yield return null;
        }
        // Flipped only after the slide ends, so the next tap reads the state the panel actually
        // reached.
        this.m_isOpen = !this.m_isOpen;
        this.m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        if (this.m_isOpen)
        {
            this.m_arrow.PlayAnim(1);
        }
        else
        {
            this.m_arrow.PlayAnim(0);
        }
    }

    public void SetBossInfo(BossInfo bi)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(GUIColors.C1);
        // Share = selfDamage / (maxHp - hp) * 100, where the divisor is the total damage dealt so
        // far; maxHp 1000, hp 600 and selfDamage 100 give 25%. It shows 0 when the boss is
        // untouched.
        stringBuilder.AppendFormat("你对BOSS造成伤害 {0} {1:0.##}%\n", bi.m_selfDamage, (bi.m_maxHp != bi.m_hp) ? ((float)bi.m_selfDamage / (float)(bi.m_maxHp - bi.m_hp) * 100f) : 0f);
        // Sorts a copy, so the order of bi.m_ranks itself is left unchanged.
        List<BossRankInfo> list = new List<BossRankInfo>();
        for (int i = 0; i < bi.m_ranks.Count; i++)
        {
            list.Add(bi.m_ranks[i]);
        }
        list.Sort(new Comparison<BossRankInfo>(this.CompareRank));
        int showCount = (list.Count <= 10) ? list.Count : 10;
        for (int j = 0; j < showCount; j++)
        {
            BossRankInfo bossRankInfo = list[j];
            string text = GUIColors.C1;
            // Ranks 1 to 3 get their own colours; every other rank uses C1.
            if (bossRankInfo.m_rank == 1)
            {
                text = GUIColors.C15;
            }
            else if (bossRankInfo.m_rank == 2)
            {
                text = GUIColors.C6;
            }
            else if (bossRankInfo.m_rank == 3)
            {
                text = GUIColors.C4;
            }
            stringBuilder.AppendFormat("{0}{1}  {2}    伤害 {3} {4:0.##}%\n", new object[]
			{
				text,
				bossRankInfo.m_rank,
				bossRankInfo.GetName(),
				bossRankInfo.m_damage,
				(float)bossRankInfo.m_damage / (float)(bi.m_maxHp - bi.m_hp) * 100f
			});
        }
        this.m_text.Text = stringBuilder.ToString();
    }

    /// <summary>
    /// Orders by ascending m_rank, so rank 1 comes first.
    /// </summary>
    private int CompareRank(BossRankInfo bi1, BossRankInfo bi2)
    {
        if (bi1.m_rank > bi2.m_rank)
        {
            return 1;
        }
        if (bi1.m_rank == bi2.m_rank)
        {
            return 0;
        }
        return -1;
    }
}
