/*
 * Drives the in-battle HUD by listening on the event bus for battle start, end, damage,
 * skill-start, reward and result events, and reacting with floating numbers, marks, per-actor
 * health bars, a boss health bar and a dock of skill icons. Awake builds the effect lookup, finds
 * the skill-bar children and subscribes, and OnDestroy releases each subscription. OnBattleStart
 * fills the top-info map and boss state, which LateUpdate, OnBattleDamage and OnBattleEnd then
 * read and tear down. Energy is a pair of counters set at battle start and raised by OnSkillStart,
 * and Update turns them into a bar fraction while the game is in battle.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 战场主界面
/// </summary>
public class BattleMainMobile : MWGUIPageMobile
{    
    public MWIconSprite m_skillIconPrefab;

    /// <summary>
    /// Effect prefabs looked up by GameObject name through m_battleEffectMap; CreateBigNumber
    /// expects entries named "0" to "9", "+" and "-".
    /// </summary>
    public GameObject[] m_battleEffects;

    public ActorTopInfo m_topInfoPrefab;

    public MWIconSprite m_itemIconPrefab;

    public BattleWinMobile m_battleWinPrefab;
    public BattleFailMobile m_battleFailPrefab;

    public PVPBattleResult m_pvpWinPrefab;
    public PVPBattleResult m_pvpFailPrefab;

	public Transform m_tBosshp;
	public MWSprite m_bossHp;
    public MWSuperLabel m_bossHpText;
    public MWSuperLabel m_boosName;

    /// <summary>
    /// Width of the boss bar sprite at full health, captured once in Awake so SetBossInfo can scale
    /// from it.
    /// </summary>
    private float m_bossHpFullWidth;
       
    /// <summary>
    /// One floating health bar per tracked actor. Filled in OnBattleStart, pruned in LateUpdate
    /// when an actor dies, and emptied in OnBattleEnd.
    /// </summary>
    private Dictionary<Actor, ActorTopInfo> m_topInfos = new Dictionary<Actor, ActorTopInfo>();

    private BattleSkillBar m_skillbar;

    private Dictionary<string, GameObject> m_battleEffectMap = new Dictionary<string, GameObject>();

    private Transform m_skillDock;
    private Transform m_skillFinal;
    /// <summary>
    /// Icons currently in the dock, in the order they were added. The count sets each new icon's
    /// slot and z offset in AddSkillIcon.
    /// </summary>
    private List<MWIconSprite> m_skillDockIcons = new List<MWIconSprite>();

    private bool m_visible;
    /// <summary>
    /// Energy counters. Set from the main player's battle properties in OnBattleStart and raised in
    /// OnSkillStart; Update shows them as current divided by max.
    /// </summary>
    private int m_currentEnergy = 0;
    private int m_maxEnergy = 0;

    /// <summary>
    /// Value read from GetGSkillForFSkill at battle start. Zero hides the skill bar and makes
    /// AddSkillIcon return early; otherwise it divides the bar width into slots.
    /// </summary>
    private int m_numGskill = 0;

    private Actor m_bossActor = null;

    /// <summary>
    /// Snapshot of the dock icons handed to the clear or final-skill coroutine, so the live list
    /// can be emptied at once.
    /// </summary>
    private MWIconSprite[] m_clearIcons = null;

    /// <summary>
    /// Event subscriptions made in Awake. Each is kept so OnDestroy can unsubscribe it.
    /// </summary>
    private ISubscriber m_subSkillStart;
    private ISubscriber m_subBattleStart;
    private ISubscriber m_subBattleEnd;
    private ISubscriber m_subBattleDamage;
    private ISubscriber m_subBattleRewardEffect;
    private ISubscriber m_subBattleWinWindow;
    private ISubscriber m_subBattleFailWindow;

    private ISubscriber m_subPVPResult;
    
    protected override void Awake() 
	{
        base.Awake();

        // If two effects share a name, the later one in the array wins.
        foreach (var i in m_battleEffects)
		{
            m_battleEffectMap[i.name] = i;
        }

        // The dock and final-slot transforms are found by path under the skill bar and are needed
        // by AddSkillIcon.
        m_skillbar = GetComp<BattleSkillBar>("skillbar");
        m_skillDock = GetComp<Transform>("skillbar/skillDock");
        m_skillFinal = GetComp<Transform>("skillbar/skillDock/final");

        // Starts hidden. Update turns the page back on once the game state is in battle.
        Visible = false;

        m_subBattleStart = EventManager.Subscribe("battle:start");
        m_subBattleStart.Handler = this.OnBattleStart;

        m_subBattleEnd = EventManager.Subscribe("battle:end");
        m_subBattleEnd.Handler = this.OnBattleEnd;

        m_subSkillStart = EventManager.Subscribe("battle:skillstart");
        m_subSkillStart.Handler = this.OnSkillStart;

        m_subBattleDamage = EventManager.Subscribe("battle:damage");
        m_subBattleDamage.Handler = this.OnBattleDamage;

        m_subBattleRewardEffect = EventManager.Subscribe("gui:battleRewardEffect");
        m_subBattleRewardEffect.Handler = this.OnBattleRewardEffect;

        m_subBattleWinWindow = EventManager.Subscribe("gui:battleWinWindow");
        m_subBattleWinWindow.Handler = this.OnBattleWinWindow;

        m_subBattleFailWindow = EventManager.Subscribe("gui:battleFailWindow");
        m_subBattleFailWindow.Handler = this.OnBattleFailWindow;

        m_subPVPResult = EventManager.Subscribe("gui:pvp_result");
        m_subPVPResult.Handler = this.OnPVPResult;
        
		// Anchors the skill bar 122 units above the bottom edge and the boss bar 32 units below
		// the top, using half the screen size, so both follow the screen resolution.
		m_skillbar.transform.localPosition = new Vector3(-205, -MWGUIManagerMobile.ScreenHalfSize.y+122, 0);
		m_tBosshp.transform.localPosition = new Vector3(0, MWGUIManagerMobile.ScreenHalfSize.y-32, 0);

		// Must be read before SetBossInfo first shrinks the sprite, or the full width would be
		// lost.
		m_bossHpFullWidth = m_bossHp.m_size.x;

        transform.localPosition = new Vector3(0, 0, MWGUIManagerMobile.m_guiz_BattleMain);        
    }	

    protected override void OnDestroy() 
	{ 
        base.OnDestroy();

        if (m_subBattleStart != null)   {
            m_subBattleStart.Unsubscribe();
        }

        if (m_subSkillStart != null)    {
            m_subSkillStart.Unsubscribe();
        }

        if (m_subBattleEnd != null) {
            m_subBattleEnd.Unsubscribe();
        }

        if (m_subBattleDamage != null)  {
            m_subBattleDamage.Unsubscribe();
        }

        if (m_subBattleRewardEffect != null) {
            m_subBattleRewardEffect.Unsubscribe();
        }

        if (m_subBattleWinWindow != null) {
            m_subBattleWinWindow.Unsubscribe();
        }

        if (m_subBattleFailWindow != null)  {
            m_subBattleFailWindow.Unsubscribe();
        }

        if (m_subPVPResult != null) {
            m_subPVPResult.Unsubscribe();
        }        
    }

    protected override void Start() 
	{
        base.Start();
    }

    protected override void Update() 
	{
        base.Update();

        // Runs every frame, so the page's visibility always follows the global game state,
        // whatever the event handlers did.
        if (LocalLogic.m_gameState == LocalLogic.GameState.GAME_IN_BATTLE)  {
            Visible = true;

            // Fraction of the energy bar to fill. For example, 30 of 120 gives 0.25.
            float energy = (float)m_currentEnergy / (float)m_maxEnergy;
            m_skillbar.Energy = energy;
        }
        else    {
            Visible = false;
        }
    }

	/// <summary>
	/// Runs after all Update calls, so each bar follows the actor's final position for the frame.
	/// </summary>
	protected void LateUpdate()
	{
        // Dead actors are collected here and removed after the loop, because a Dictionary cannot
        // be changed while it is being enumerated.
        List<Actor> removes = new List<Actor>();

		foreach(KeyValuePair<Actor, ActorTopInfo> pair in m_topInfos) 
        {
            if (pair.Key.IsDeath()) {
                Destroy(pair.Value.gameObject);
                Debug.LogWarning("remove top info");
                removes.Add(pair.Key);
                continue;
            }

            // Projects the actor's "Fx-Top" socket into GUI space, flattens z, and lifts the bar
            // 45 units above the head.
            GameObject socket = pair.Key.GetSocket("Fx-Top");
            Vector3 pos = MWGUIManagerMobile.WorldToGUI(socket.transform.position);
            pos.z = 0;
            pos.y += 45f;

            pair.Value.transform.localPosition = pos;
            // Refreshed every frame as health over maxHealth, so damage, healing and max-health
            // changes all show up without an event.
            pair.Value.Hp = pair.Key.m_Property.m_battlePro.health / pair.Key.m_Property.m_battlePro.maxHealth;
        }

        foreach (Actor actor in removes)  {
            m_topInfos.Remove(actor);
        }
	}

    /// <summary>
    /// args[0] is the win flag, args[1] is the callback passed to the result window, and args[2] is
    /// the server record. The record's runtime type picks the message layout.
    /// </summary>
    private void OnPVPResult(object[] args)
    {
        bool success = (bool)args[0];
        System.Action callback = (System.Action)args[1];

        var rec = args[2] as ixtador.S2C_PvpBattleRecord;
        var danceRec = args[2] as ixtador.S2C_DanceBattleReward;
        var dualRec = args[2] as ixtador.S2C_DualBattleRecord;

        PVPBattleResult result = null;

        // Picks the win or fail prefab and hands it the callback before filling in the text.
        result = Instantiate(success ? m_pvpWinPrefab : m_pvpFailPrefab) as PVPBattleResult;
        result.m_callback = callback;

        // Dance and dual records produce the same layout: a win or fail headline, then the
        // formatted reward list joined with commas.
        if (danceRec != null)
        {
            string text = string.Empty;

            if (success)
            {
                text = GUIColors.C1 + "战斗胜利！\n";
            }
            else
            {
                text = GUIColors.C1 + "战斗失败！\n";
            }

            text = text + "获得" + MWGUIStringUtility.FormatRewardString(danceRec.rewards,
                                                               MWGUIStringUtility.RewardFormater_All, null, ",");

            result.Text = text;
        }
        else if (dualRec != null)
        {
            string text = string.Empty;
            if (success)
            {
                text = GUIColors.C1 + "战斗胜利！\n";
            }
            else
            {
                text = GUIColors.C1 + "战斗失败！\n";
            }

            text = text + "获得" + MWGUIStringUtility.FormatRewardString(dualRec.rewards,
                                                               MWGUIStringUtility.RewardFormater_All, null, ",");

            result.Text = text;
        }
        else 
        {
            string text = string.Empty;

            if (success)
            {
                // Adds one to m_targetRank before showing it, so a stored 0 appears as rank 1.
                text = GUIColors.C1 + "竞技场排名提升！您目前排名" + (BattleRecord.m_targetRank + 1).ToString() + "！\n";
            }
            else
            {
                text = GUIColors.C1 + "竞技场排名没有变化！\n";
            }

            text = text + "获得" + MWGUIStringUtility.FormatRewardString(rec.rewards,
                                                                     MWGUIStringUtility.RewardFormater_All, null, ",");
            result.Text = text;
        }
    }

    /// <summary>
    /// args[0] is the reward payload and args[1] is the OK callback. The payload may be a
    /// RewardData, a TowerReward or a TeamPVEData, and each goes to its own SetRewardData overload.
    /// Any other type leaves the window without reward data.
    /// </summary>
    private void OnBattleWinWindow(object[] args)
    {
        System.Action okCallback = (System.Action)args[1];

        BattleWinMobile win = Instantiate(m_battleWinPrefab) as BattleWinMobile;

        if (args[0] is RewardData)
        {
            RewardData data = (RewardData)args[0];
            win.SetRewardData(data);
        }
        else if (args[0] is ixtador.TowerReward)
        {
            win.SetRewardData((ixtador.TowerReward)args[0]);
        }
        else if (args[0] is TeamPVEData)
        {
            win.SetRewardData((TeamPVEData)args[0]);
        }

        win.m_okCallback = okCallback;
    }

    /// <summary>
    /// Unlike the win window, the callback here is the only argument, in args[0].
    /// </summary>
    private void OnBattleFailWindow(object[] args)
    {
        System.Action okCallback = (System.Action)args[0];

        BattleFailMobile fail = Instantiate(m_battleFailPrefab) as BattleFailMobile;
        fail.m_okCallback = okCallback;
    }

    /// <summary>
    /// Reacts only to the main player's skills. Normal attacks are ignored entirely, so they
    /// neither add a dock icon nor add energy.
    /// </summary>
    private void OnSkillStart(object[] objs)
    {
        Actor actor = (Actor)objs[0];
        if (actor == BattleRecord.m_mainPlayer)
        {
            int skillType = (int)objs[1];
		    SkillData skillData = Globals.Instance.SkillTable.GetSkill(skillType);

            if (!skillData.m_isNoramlAttack)
            {
                AddSkillIcon(skillData.m_icon, skillData.m_isSpecial);

                if (skillData.m_isSpecial)
                {
                    // FinalSkill runs its coroutine up to the first yield, where m_currentEnergy
                    // is set to 0. The += below therefore runs after that reset, and energy after
                    // a special skill equals that skill's own m_energy. The coroutine starts
                    // because AddSkillIcon has just put at least one icon in the dock, as long as
                    // m_numGskill is not 0.
                    FinalSkill();
                }

                m_currentEnergy += skillData.m_energy;
            }
        }
    }
    
    /// <summary>
    /// Skips actors with a negative iId and bosses, since bosses use the separate boss bar.
    /// </summary>
    private void ShowTopInfo(Actor a)
    {
        if (a.m_Property.iId < 0 || a.IsBoss) 
            return;

        ActorTopInfo info = Instantiate(m_topInfoPrefab) as ActorTopInfo;
        Debug.Log(a);
        info.transform.parent = transform;
        m_topInfos[a] = info;
        
        // The self style needs both checks: the actor must be the battle's main player, and its
        // iId must match the player manager's main player.
        if (a == BattleRecord.m_mainPlayer && Globals.Instance.PlayerManager.GetMainPlayer().m_Property.iId == a.m_Property.iId)
        {
            info.Type = ActorTopInfo.HpType.Self;
        }
        else
        {
            info.Type = ActorTopInfo.HpType.Others;
        }

        // Created hidden. OnBattleDamage switches it on the first time the actor takes a hit.
        info.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Needs m_bossActor to be set. For example, a full width of 200 with health 300 of 1200 gives
    /// a bar 50 wide, and the label shows the health cut to an integer.
    /// </summary>
    void SetBossInfo()
    {
        m_bossHpText.Text = GUIColors.C1 + ((int)m_bossActor.m_Property.m_battlePro.health).ToString();
        m_bossHp.m_size.x = m_bossHpFullWidth * (m_bossActor.m_Property.m_battlePro.health / m_bossActor.m_Property.m_battlePro.maxHealth);
    }

    private void OnBattleStart(object[] objs)
    {
        Debug.Log("battle start!");

        // Closes every other GUI page before building the battle HUD.
        Globals.Instance.GUIManagerMobile.CloseAll();

        bool need_hpbar = false;
        Actor[] actors = (Actor[])objs[0];
        foreach (Actor actor in actors)
        {
            ShowTopInfo(actor);

            // If more than one actor is a boss, the last one in the array is the one the bar
            // tracks.
            if (actor.IsBoss)
            {
                m_bossActor = actor;
                m_boosName.Text = string.Format("{0}{1} LV{2}", 
                    GUIColors.C9, 
                    BattleRecord.m_instance.m_bossInfo.m_bossName, 
                    actor.m_Property.m_level);
                SetBossInfo();
                need_hpbar = true;
            }
        }

        // The boss bar is shown only when a boss was found in this battle's actors.
        m_tBosshp.gameObject.SetActiveRecursively(need_hpbar);

        Actor mainPlayer = BattleRecord.m_mainPlayer;
        PlayerPropertyBattle psb = mainPlayer.m_Property.m_battlePro;

        m_currentEnergy = psb.m_cp;
        m_maxEnergy = psb.m_maxCp;	
        // Energy and the skill-slot count come from the main player's battle properties, so
        // BattleRecord.m_mainPlayer must be set before this event fires.
        m_numGskill = psb.GetGSkillForFSkill();

        Vector3 sbPos = m_skillbar.transform.localPosition;
        if (m_numGskill == 0)    {
            // Moving the bar far along z takes it out of the GUI camera's view without
            // deactivating it.
            sbPos.z = -10000; // HIDE
        }
        else    {
            sbPos.z = 0;    
        }
        m_skillbar.transform.localPosition = sbPos;
    }

    /// <summary>
    /// Clears per-battle state. Top infos and dock icons are destroyed, their collections emptied,
    /// and the displayed energy bar reset to 0.
    /// </summary>
    private void OnBattleEnd(object[] args)
    {
        m_bossActor = null;

        foreach (KeyValuePair<Actor, ActorTopInfo> pair in m_topInfos) 
        {
            Destroy(pair.Value.gameObject);
        }

        m_topInfos.Clear();

        foreach (MWIconSprite icon in m_skillDockIcons)
        {
            Destroy(icon.gameObject);
        }

        m_skillDockIcons.Clear();

        m_skillbar.Energy = 0;        
    }

    /// <summary>
    /// Places icons left to right in equal slots across the bar. For example, with m_numGskill 4
    /// each slot is a quarter of MAX_ENERGYWIDTH, and the third icon (index 2) is centered at 2.5
    /// slot widths, minus half the icon's width.
    /// </summary>
    private void AddSkillIcon(string name, bool isFinal)
    {
        if (m_numGskill == 0)    {
            return;
        }

        float width = BattleSkillBar.MAX_ENERGYWIDTH / m_numGskill;

        MWIconSprite icon = Instantiate(m_skillIconPrefab) as MWIconSprite;
        icon.transform.parent = m_skillDock.transform;

        if (isFinal)
        {
            // A final skill's icon sits at the "final" marker, nudged by a fixed offset. Like the
            // normal icons, its z steps back by the current icon count so later icons sort in
            // front.
            icon.transform.localPosition = new Vector3(m_skillFinal.localPosition.x + 0.4f, m_skillFinal.localPosition.y - 1.6f, -1.1f * m_skillDockIcons.Count);
        }
        else
        {
            icon.transform.localPosition = new Vector3(
                width * 0.5f + m_skillDockIcons.Count * width - icon.m_size.x * 0.5f,
                1.6f, -0.5f * m_skillDockIcons.Count);
        }

        icon.SetIcon(name);
        m_skillDockIcons.Add(icon);

        // A second copy is created from the dock icon and fades from opaque to transparent. It is
        // pushed 100 units forward on z so it draws over the icon it copies.
        UI3DItemData newdata = new UI3DItemData()
        {
            m_duration = 1.0f,
            m_prefab = icon.gameObject,
        };

        UI3DItemEffector_ColorFromTo eff0 = new UI3DItemEffector_ColorFromTo(
            new Color(1f, 1f, 1f, 1f), 
            new Color(1f, 1f, 1f, 0f),
            0.3f, 0f, EZAnimation.EASING_TYPE.Linear);

        UI3DItem newUI = Globals.Instance.GUIManagerMobile.Create3DUI(newdata, icon.gameObject, eff0);
        MWIconSprite newIcon = newUI.m_obj.GetComponentInChildren<MWIconSprite>();
        newIcon.SetIcon(name);
        Vector3 newIconPosition = newIcon.transform.localPosition;
        newIconPosition.z -= 100;
        newIcon.transform.localPosition = newIconPosition;
    }

    /// <summary>
    /// Moves the icons into m_clearIcons and empties the dock list, so icons added afterwards start
    /// again from slot 0. The coroutine runs only when there was at least one icon.
    /// </summary>
    private void FinalSkill()
    {
        m_clearIcons = m_skillDockIcons.ToArray();
        m_skillDockIcons.Clear();

        if (m_clearIcons.Length > 0)
        {
            StartCoroutine(DoFinalSkill());
        }
    }

    /// <summary>
    /// Animates the cleared icons after a final skill. Each icon gets a position effector whose
    /// start and end are its own screen position. The last icon also gets a fading copy drawn
    /// slightly in front.
    /// </summary>
    private IEnumerator DoFinalSkill()
    {
        MWGUIManagerMobile guiManager = Globals.Instance.GUIManagerMobile;

        Vector2 to = new Vector2(m_clearIcons[0].transform.position.x, m_clearIcons[0].transform.position.y);

        foreach (MWIconSprite spr in m_clearIcons)
        {
            UI3DItemData skillIconRMData = new UI3DItemData();
            skillIconRMData.m_duration = 1.0f;
            skillIconRMData.m_object = spr.gameObject;

            Vector2 from = new Vector2(spr.transform.position.x, spr.transform.position.y);
            UI3DItemEffector_SSPositionFromTo eff1skillIcon = new UI3DItemEffector_SSPositionFromTo(from, from, 0.2f, 0.3f, EZAnimation.EASING_TYPE.QuinticOut);
            guiManager.Create3DUI(skillIconRMData, null, eff1skillIcon);

            // Compared by reference with the last array element, so only the most recently added
            // icon gets the fading copy.
            if (spr == m_clearIcons[m_clearIcons.Length - 1])
            {
                UI3DItemData newdata = new UI3DItemData()
                {
                    m_duration = 1.0f,
                    m_prefab = spr.gameObject
                };

                UI3DItemEffector_ColorFromTo eff = new UI3DItemEffector_ColorFromTo(
                    new Color(1f, 1f, 1f, 1f),
                    new Color(1f, 1f, 1f, 0f),
                    0.3f, 0f, EZAnimation.EASING_TYPE.Linear);

                UI3DItemEffector_List list = new UI3DItemEffector_List(new UI3DItemEffector[]{eff});

                UI3DItem newUI = guiManager.Create3DUI(newdata, spr.gameObject, list);
                MWIconSprite newIcon = newUI.m_obj.GetComponentInChildren<MWIconSprite>();
                newIcon.SetIcon(spr.IconName);
                Vector3 newIconPosition = newIcon.transform.localPosition;
                newIconPosition.z -= 0.1f;
                newIcon.transform.localPosition = newIconPosition;
            }
        }

        m_clearIcons = null;
        float timer = 1f;
        // Zeroes energy before the first yield, so the reset happens inside the StartCoroutine
        // call, before control returns to FinalSkill.
        m_currentEnergy = 0;

        // Waits about one second of frame time before the coroutine ends.
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            if (!Visible)   {
                if (m_clearIcons != null)
                {
                    foreach (MWIconSprite spr in m_clearIcons)
                    {
                        Destroy(spr.gameObject);
                    }
                    m_clearIcons = null;
                }
            }

            yield return null;
        }

        m_clearIcons = null;
    }

    /// <summary>
    /// Same hand-off as FinalSkill, but it starts the fly-together animation and leaves energy
    /// untouched.
    /// </summary>
    private void ClearSkillIcons()
    {
        m_clearIcons = m_skillDockIcons.ToArray();
        m_skillDockIcons.Clear();

        if (m_clearIcons.Length > 0) 
        {
            StartCoroutine(DoClearSkillIcons());
        }
    }

    private IEnumerator DoClearSkillIcons()
    {
        MWGUIManagerMobile guiManager = Globals.Instance.GUIManagerMobile;

        Vector2 to = new Vector2(m_clearIcons[0].transform.position.x, m_clearIcons[0].transform.position.y);

        foreach (MWIconSprite spr in m_clearIcons)
        {
            UI3DItemData skillIconRMData = new UI3DItemData();
            skillIconRMData.m_duration = 1.0f;
            skillIconRMData.m_object = spr.gameObject;

            Vector2 from = new Vector2(spr.transform.position.x, spr.transform.position.y);
            // Every icon moves from its own screen position to the first icon's position, so the
            // dock collapses onto its leftmost icon.
            UI3DItemEffector_SSPositionFromTo eff1skillIcon = new UI3DItemEffector_SSPositionFromTo(from, to, 0.2f, 0.3f, EZAnimation.EASING_TYPE.QuinticOut);
            guiManager.Create3DUI(skillIconRMData, null, eff1skillIcon);

            if (spr == m_clearIcons[m_clearIcons.Length - 1])
            {
                UI3DItemData newdata = new UI3DItemData()
                {
                    m_duration = 1.0f,
                    m_prefab = spr.gameObject
                };

                // The last icon's copy grows from 1 to 2.5 times its size, rises 50 units on
                // screen and fades out, all through one effector list.
                UI3DItemEffector_ScaleFromTo eff0 = new UI3DItemEffector_ScaleFromTo(1f, 2.5f,
                                                                                     0.3f, 0, EZAnimation.EASING_TYPE.QuinticOut);
                from = new Vector2(spr.transform.position.x, spr.transform.position.y);
                to = from + new Vector2(0, 50);
                UI3DItemEffector_SSPositionFromTo eff1 = new UI3DItemEffector_SSPositionFromTo(from, to, 0.5f, 10f, EZAnimation.EASING_TYPE.QuinticOut);
                UI3DItemEffector_ColorFromTo eff2 = new UI3DItemEffector_ColorFromTo(
                    new Color(1f, 1f, 1f, 1f),
                    new Color(1f, 1f, 1f, 0f),
                    0.3f, 0f, EZAnimation.EASING_TYPE.Linear);

                UI3DItemEffector_List list = new UI3DItemEffector_List(new UI3DItemEffector[] { eff0, eff1, eff2 });

                UI3DItem newUI = guiManager.Create3DUI(newdata, spr.gameObject, list);
                MWIconSprite newIcon = newUI.m_obj.GetComponentInChildren<MWIconSprite>();
                newIcon.SetIcon(spr.IconName);
                Vector3 newIconPosition = newIcon.transform.localPosition;
                newIconPosition.z -= 0.1f;
                newIcon.transform.localPosition = newIconPosition;
            }
        }

        m_clearIcons = null;
        float timer = 1f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            if (!Visible) {
                if (m_clearIcons != null) {
                    foreach (MWIconSprite spr in m_clearIcons)  {
                        Destroy(spr.gameObject);
                    }
                    m_clearIcons = null;
                }
            }

            yield return null;
        }

        m_clearIcons = null;
    }

    /// <summary>
    /// Hides by moving the page on z instead of deactivating it. Deactivating would stop Update,
    /// which is what shows the page again when a battle begins.
    /// </summary>
    public bool Visible
    {
        get { return m_visible;  }
        set
        {
            m_visible = value;
            Vector3 iPosition = transform.localPosition;
            iPosition.z = m_visible ? MWGUIManagerMobile.m_guiz_BattleMain : -10000;
            transform.localPosition = iPosition;
        }
    }
    /// <summary>
    /// Looks up a prefab by name in m_battleEffectMap. A name with no entry makes the Dictionary
    /// lookup throw KeyNotFoundException.
    /// </summary>
    private GameObject CreateBattleMark(string name)
    {
        return Instantiate(m_battleEffectMap[name]) as GameObject;
    }
    
    /// <summary>
    /// int To BattleMarkText
    /// </summary>
    public GameObject CreateBigNumber(int number, bool needSign)
    {
        // Zero never gets a sign and negative numbers always do. Positive numbers get one only
        // when the caller asks.
        if (number == 0)
        {
            needSign = false;
        }
        else if (number < 0)
        {
            needSign = true;
        }

        List<int> numbers = new List<int>();

        bool isMinus = number < 0;

        if (isMinus)
        {
            number = -number;
        }

        // Digits are collected least significant first. For example, 25 yields [5, 2].
        while (number >= 10)
        {
            int bit = number % 10;
            numbers.Add(bit);
            number /= 10;
        }
        numbers.Add(number);
        
        // The sign, when there is one, takes the last array slot, after all the digits.
        PackedSprite[] ps = new PackedSprite[numbers.Count + (needSign ? 1 : 0)];

        GameObject result = new GameObject("number " + number.ToString());

        float full = 0;

        for (int i = 0; i < numbers.Count; i++)
        {   
            PackedSprite prefab = m_battleEffectMap[numbers[i].ToString()].GetComponent<PackedSprite>();
            full += prefab.width;

            GameObject ps0 = Instantiate(prefab.gameObject) as GameObject;
            ps0.transform.parent = result.transform;
            ps[i] = ps0.GetComponent<PackedSprite>();
        }

        if (needSign)
        {
            GameObject ps0 = Instantiate(isMinus ? m_battleEffectMap["-"] : m_battleEffectMap["+"]) as GameObject;
            ps0.transform.parent = result.transform;
            PackedSprite ps1 = ps0.GetComponent<PackedSprite>();
            full += ps1.width;
            ps[ps.Length - 1] = ps1;
        }

        // Lays the sprites out right to left from half the total width. The first entry, the
        // lowest digit, ends up rightmost and the sign leftmost. For example, -25 with sprites 10
        // wide gives a total of 30: the 5 goes at x 10, the 2 at 0 and the "-" at -10, centering
        // "-25" on the origin.
        float pos = full * 0.5f;
        foreach (PackedSprite spr in ps)
        {
            spr.transform.localPosition = new Vector3(pos - spr.width * 0.5f, 0, 0);
            pos -= spr.width;
        }

        return result;
    }

    /// <summary>
    /// args[0] is the hit actor and args[1] is the BattleDamage. The boss bar and the actor's top
    /// info are updated first, then one popup is spawned at the actor's "Fx-Top" socket.
    /// </summary>
    private void OnBattleDamage(object[] args) 
    {
        Actor actor = (Actor)args[0];
        BattleDamage bd = (BattleDamage)args[1];

        if (actor == m_bossActor)
        {
            SetBossInfo();
        }

        ActorTopInfo ai = null;
        // Actors without a top info, such as bosses or those skipped by ShowTopInfo, just get the
        // popup.
        if (m_topInfos.TryGetValue(actor, out ai))
        {
			ai.gameObject.SetActiveRecursively(true);
        }

        GameObject socket = actor.GetSocket("Fx-Top");

        UI3DItemData data = new UI3DItemData();
        data.m_duration = 1f;

        UI3DItemEffector_List list = new UI3DItemEffector_List();

        // Parry and miss each show a named mark that fades out while it scales from 0.5 to 1.5.
        if (bd.m_hitType == ixtador.BattleTarget.HitType.HIT_PARRY)
        {            
            data.m_object = CreateBattleMark("mianyi");

            UI3DItemEffector_ColorFromTo eff0 = new UI3DItemEffector_ColorFromTo(
                Color.white, new Color(1f, 1f, 1f, 0f),
                1f, 0f, EZAnimation.EASING_TYPE.QuinticIn);
			
			UI3DItemEffector_ScaleFromTo eff1 = new UI3DItemEffector_ScaleFromTo(
				0.5f, 1.5f, 0.5f, 0.1f, EZAnimation.EASING_TYPE.SinusoidalOut);

            list.Add(new UI3DItemEffector[]{eff0, eff1});
        }
        else if (bd.m_hitType == ixtador.BattleTarget.HitType.HIT_MISS)    {
            data.m_object = CreateBattleMark("shanbi");
            
            UI3DItemEffector_ColorFromTo eff0 = new UI3DItemEffector_ColorFromTo(
                Color.white, new Color(1f, 1f, 1f, 0f),
                1f, 0f, EZAnimation.EASING_TYPE.QuinticIn);
            
			UI3DItemEffector_ScaleFromTo eff1 = new UI3DItemEffector_ScaleFromTo(
				0.5f, 1.5f, 0.5f, 0.1f, EZAnimation.EASING_TYPE.SinusoidalOut);
            
            list.Add(new UI3DItemEffector[]{eff0, eff1});
        }
        else if (bd.m_hitType == ixtador.BattleTarget.HitType.HIT_CRIT)    {
            data.m_object = CreateBattleMark("gedang");

            UI3DItemEffector_ColorFromTo eff0 = new UI3DItemEffector_ColorFromTo(
                Color.white, new Color(1f, 1f, 1f, 0f),
                1f, 0f, EZAnimation.EASING_TYPE.QuinticIn);
            
			UI3DItemEffector_ScaleFromTo eff1 = new UI3DItemEffector_ScaleFromTo(
				0.5f, 1.5f, 0.5f, 0.1f, EZAnimation.EASING_TYPE.SinusoidalOut);
            
            list.Add(new UI3DItemEffector[]{eff0, eff1});

            UI3DItemData numberData = new UI3DItemData();
            numberData.m_duration = 1;
            // The sign is flipped for display. Damage of 30 becomes -30 and shows "-30" in red,
            // while -20 becomes 20 and, because needSign is true, shows "+20".
            numberData.m_object = CreateBigNumber(-bd.m_damage, bd.m_damage < 0);
            UI3DItemEffector_SSLinear eff_num1 = new UI3DItemEffector_SSLinear(new Vector2(0, 1), 50, -100f, 50);
            UI3DItemEffector_ColorFromTo eff_num2 = new UI3DItemEffector_ColorFromTo(
                Color.red, new Color(1, 0, 0, 0),
                1.0f, 0f, EZAnimation.EASING_TYPE.QuinticIn);
            UI3DItemEffector_List numlist = new UI3DItemEffector_List(new UI3DItemEffector[] { eff_num1, eff_num2 });
            Globals.Instance.GUIManagerMobile.Create3DUI(numberData, socket, numlist);
        }
        else if (bd.m_hitType == ixtador.BattleTarget.HitType.HIT_NORMAL)  {
            // Normal hits float a number that is green when m_damage is negative and red
            // otherwise, moving and scaling further than the crit and heal numbers.
            data.m_object = CreateBigNumber(-bd.m_damage, bd.m_damage < 0);
            UI3DItemEffector_SSLinear eff = new UI3DItemEffector_SSLinear(new Vector2(0, 1), 100, -200f, 100);

            UI3DItemEffector_ColorFromTo eff2 = new UI3DItemEffector_ColorFromTo(
                bd.m_damage < 0 ? Color.green : Color.red, new Color(1, 0, 0, 0), 
                1.0f, 0f, EZAnimation.EASING_TYPE.QuinticIn);

			UI3DItemEffector_ScaleFromTo eff3 = new UI3DItemEffector_ScaleFromTo(
				0.5f, 1.8f, 0.5f, 0.1f, EZAnimation.EASING_TYPE.SinusoidalOut);

            list.Add(new UI3DItemEffector[] { eff, eff2, eff3 });
        }
        else if (bd.m_hitType == ixtador.BattleTarget.HitType.HIT_HEAL)    {
            data.m_object = CreateBigNumber(-bd.m_damage, bd.m_damage < 0);
            UI3DItemEffector_SSLinear eff_num1 = new UI3DItemEffector_SSLinear(new Vector2(0, 1), 50, -100f, 50);
            UI3DItemEffector_ColorFromTo eff_num2 = new UI3DItemEffector_ColorFromTo(
                bd.m_damage < 0 ? Color.green : Color.red, new Color(1, 0, 0, 0),
                1.0f, 0f, EZAnimation.EASING_TYPE.QuinticIn);
            list.Add(new UI3DItemEffector[] { eff_num1, eff_num2 });
        }
        
        Globals.Instance.GUIManagerMobile.Create3DUI(data, socket, list);
    }

    /// <summary>
    /// args[0] is the RewardData, args[1] holds the money particle effects and args[2] the item
    /// drops. Money is split across the effects, and each item icon flies from its bag toward the
    /// main UI dock.
    /// </summary>
    private void OnBattleRewardEffect(object[] args)
    {
        RewardData rewardData = (RewardData)args[0];
        EffectSystem.ParticleEffect[] effs = (EffectSystem.ParticleEffect[])args[1];
        BattleSystem.RewardItemInfo[] reward_items = (BattleSystem.RewardItemInfo[])args[2];

        int money = rewardData.money;
        // Every effect except the last takes a random share of about half to all of an even split,
        // with a minimum of 1. The last takes whatever remains. For example, 100 over 3 effects
        // gives the first 16 to 32, since the upper bound of the integer Random.Range is
        // exclusive. With 2 over 3, the first two get 1 each and the last gets 0.
        for (int n = 0; n < effs.Length; ++n)
        {
            EffectSystem.ParticleEffect eff = effs[n];
            eff.m_timer = 0f;

            int mm = 0;
            if (n == effs.Length - 1)
            {
                mm = money;
            }
            else
            {
                mm = money / effs.Length;
                mm = Random.Range(mm / 2, mm);
                mm = Mathf.Max(mm, 1);
                money -= mm;
            }

            UI3DItemData moneyData = new UI3DItemData();
            moneyData.m_duration = 3;
            moneyData.m_attach = true;
            moneyData.m_object = CreateBigNumber(mm, true);

            UI3DItemEffector_SSLinear ss0 = new UI3DItemEffector_SSLinear(new Vector2(0, 1), 50, -100f, 50);
            UI3DItemEffector_ColorFromTo cf0 = new UI3DItemEffector_ColorFromTo(
                Color.yellow, new Color(1, 1, 0, 0),
                1.0f, 0f, EZAnimation.EASING_TYPE.QuinticIn);

            UI3DItemEffector_List rewardList = new UI3DItemEffector_List(new UI3DItemEffector[] { ss0, cf0 });

            // Each money number hangs off its own holder at the effect's "DP/money" point. The
            // holder's AutoDestroyObject match is true once the number's object is gone, which
            // ties the holder's lifetime to the popup.
            GameObject money_parent = new GameObject("eff");
            money_parent.transform.position = eff.m_particleObject.transform.Find("DP/money").position;
            AutoDestroyObject addo = money_parent.AddComponent<AutoDestroyObject>();
            addo.m_match = (delegate(AutoDestroyObject target)
            {
                return moneyData.m_object == null;
            });

            Globals.Instance.GUIManagerMobile.Create3DUI(moneyData, money_parent, rewardList);
        }

        foreach (BattleSystem.RewardItemInfo item in reward_items)
        {
            item.m_effect.m_timer = 0f;

            Vector3 position = item.m_effect.m_particleObject.transform.Find("DP/bag").position;

            int itemId = item.m_reward.id;

            UI3DItemData newdata = new UI3DItemData()
            {
                m_duration = 1.0f,
                m_prefab = m_itemIconPrefab.gameObject,
            };

            // The bag position is converted to GUI space so it shares a coordinate system with the
            // dock's position.
            position = MWGUIManagerMobile.WorldToGUI(position);
            Vector3 dock = Globals.Instance.GUIManagerMobile.MainUI.Dock.transform.position;

            ItemData data = Globals.Instance.ItemTable.GetItem(itemId);

            // The icon flies from the bag to just left of and above the main UI dock, fading with
            // a half-second delay while spinning five full turns. It shows the item's icon from
            // the item table.
            UI3DItemEffector_SSPositionFromTo ss0 = new UI3DItemEffector_SSPositionFromTo(
                new Vector2(position.x, position.y),
                new Vector2(dock.x - 50, dock.y + 50), 1f, 0f, EZAnimation.EASING_TYPE.QuadraticIn);

            UI3DItemEffector_ColorFromTo cf0 = new UI3DItemEffector_ColorFromTo(
                Color.white, new Color(1, 1, 1, 0),
                1f, 0.5f, EZAnimation.EASING_TYPE.QuinticIn);

            UI3DItemEffector_RotationFromTo rf0 = new UI3DItemEffector_RotationFromTo(
                0, 360f * 5f, 1f, 0f, EZAnimation.EASING_TYPE.CircularOut);

            UI3DItemEffector_SetIconSprite si0 = new UI3DItemEffector_SetIconSprite(data.m_icon);

            UI3DItemEffector_List list = new UI3DItemEffector_List(new UI3DItemEffector[] { ss0, cf0, rf0, si0 });

            Globals.Instance.GUIManagerMobile.Create3DUI(newdata, null, list);
        }
    }
}
