/*
 * Shows the panel for daily action 1007 and runs one use at a time. UpdateInfo fills the cost,
 * reward and remaining-use texts from the player's daily item and the pay and activity tables.
 * Pressing the button disables it and starts DoUse. DoUse locks the server wait, sends the
 * request, and shakes the image for half a second while it waits for a "net:daily_change" reply
 * for 1007. It then either closes the panel when no uses remain, or refreshes the texts and
 * re-enables the button.
 */
using UnityEngine;
using System.Collections;

//财神符
public class UI_ZhaoCaiShenFu : MWGUIPageMobile
{
    public RmbPrefab m_rmbPrefab;
    private UIButton m_btn;
    private Transform m_img;
    private UIButton m_closeBtn;
    public System.Action m_okCallback;
    private ISubscriber m_subDailyChanged;

    protected override void Awake()
    {
        base.Awake();

        Vector2 size = GetComp<MWSimpleSprite>("bg").m_size;
        transform.localPosition = new Vector3(-203, 272, MWGUIManagerMobile.m_guiz_ZhaoCaiShenFu);

        // 使用摇钱树获得大量银币
        GetComp<SpriteText>("contents/t1").Text = GUIColors.C1 + "使用摇钱树获得大量银币";

        UpdateInfo();
        m_img = GetComp<Transform>("contents/img");
        m_btn = GetComp<UIButton>("contents/btn");
        m_closeBtn = GetComp<UIButton>("closeBtn");

        // 货币前缀
        var rmb = Instantiate(m_rmbPrefab) as RmbPrefab;
        rmb.transform.parent = transform;
        rmb.transform.localPosition = new Vector3(43, -72, -0.1f);
        rmb.ShowText(true);

        m_closeBtn.SetValueChangedDelegate(delegate(IUIObject ui)
        {
            Close();
        });
        m_btn.SetValueChangedDelegate(delegate(IUIObject obj)
        {
            // Disabling the button first stops a second tap from starting another DoUse before
            // this one ends.
            m_btn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            StartCoroutine(DoUse());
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

        if (m_subDailyChanged != null)
        {
            m_subDailyChanged.Unsubscribe();
        }
    }

    void UpdateInfo()
    {
        var t2 = GetComp<SpriteText>("contents/t2");
        Actor me = Globals.Instance.PlayerManager.GetMainPlayer();
        DailyItem item = me.m_Property.m_mainPro.m_dailyInfo.GetItem(1007);
        // rmb1 is the silver gained, looked up by player level; rmb2 is the cost, looked up by how
        // many times the action has already been used.
        int rmb1 = Globals.Instance.PayTable.GetRmbToMoney(me.m_Property.m_level);
        int rmb2 = Globals.Instance.ActivityTable.GetRmbToMoneyCost(item.m_useCnt);
        string str = GUIColors.C1 + "消耗" + GUIColors.C3 + rmb2 + "金币" + GUIColors.C1 + "使用摇钱树，获得" + rmb1 + "银币";
        t2.Text = str;

        var t3 = GetComp<SpriteText>("contents/t3");
        t3.Text = GUIColors.C1 + "今天还可以使用" + GUIColors.C4 + item.m_cnt + "次";
    }

    IEnumerator DoUse()
    {
        if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_UseDaily))
		{
			ErrorHint.AddNetworkDelay();
			yield break;
		}
		Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_UseDaily);
        NetSender.Instance.SendUseDaily(1007);

        bool ret = false;
        // The handler sets ret only for daily id 1007 and unsubscribes itself at that point.
        // OnDestroy also unsubscribes in case the panel closes first.
        m_subDailyChanged = EventManager.Subscribe("net:daily_change");
        m_subDailyChanged.Handler = delegate(object[] objs)
        {
            int arg1 = (int)objs[0];
            if (arg1 == 1007)
            {
                m_subDailyChanged.Unsubscribe();
                ret = true;
            }
        };

        // 动画
        Vector3 posBack = m_img.transform.localPosition;
        GameObject go = Instantiate(Globals.Instance.BundleManager.LoadResource<GameObject>("Comm", "Cash_cow", false)) as GameObject;
        go.transform.parent = transform;
        // The effect is given a TimerDestroyObject with m_timer 3 so that it removes itself.
        TimerDestroyObject tdo = go.AddComponent<TimerDestroyObject>();
        tdo.m_timer = 3;
        Vector3 pos = m_img.transform.position;
        pos.z -= 10f;
        go.transform.position = pos;
        // Shakes the image for 0.5 seconds. Each frame it is moved from its saved position by a
        // random point in the unit circle scaled by an integer from 0 to 4, so the offset stays
        // under 4 units. It is put back afterwards.
        float timer = 0.5f;
        while (timer > 0)
        {
            Vector2 offset = Random.insideUnitCircle;
            offset *= Random.Range(0, 5);
            Vector3 newPos = posBack;
            newPos.x += offset.x;
            newPos.y += offset.y;
            m_img.transform.localPosition = newPos;
            timer -= Time.deltaTime;
            yield return 0;
        }
        m_img.transform.localPosition = posBack;

        // The shake always runs its full half second, even if the reply came earlier; this loop
        // then waits frame by frame until the handler sets ret.
        while (!ret)
        {
            yield return 0;
        }

        Actor me = Globals.Instance.PlayerManager.GetMainPlayer();
        DailyItem di = me.m_Property.m_mainPro.m_dailyInfo.GetItem(1007);
        // If there is no daily item or no uses are left, the panel closes instead of re-enabling
        // the button.
        if (di == null || di.m_cnt <= 0)
        {
            Close();
            yield break;
        }

        UpdateInfo();
        m_btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
    }
}
