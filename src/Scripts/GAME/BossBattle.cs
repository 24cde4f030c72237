/// <summary>
/// 世界BOSS: 合并服务器分开下发的BOSS信息, 通知BOSS界面, 播放BOSS战录像
/// </summary>
public class BossBattle
{
    /// <summary>
    /// Merged boss state for the current boss scene; it is null until a full boss_info message
    /// arrives, and the partial updates below do nothing while it is null.
    /// </summary>
    public BossInfo m_bossInfo;

    ISubscriber m_subBossInfo;
    ISubscriber m_subBossInfoUpdate;
    ISubscriber m_subBossInfoSelf;
    ISubscriber m_subBossBattle;

    /// <summary>
    /// The four network subscriptions stay live until Unsubscribe is called.
    /// </summary>
    public BossBattle()
    {
        m_subBossInfo = EventManager.Subscribe("net:boss_info");
        m_subBossInfo.Handler = OnBossInfo;
        m_subBossInfoUpdate = EventManager.Subscribe("net:boss_info_update");
        m_subBossInfoUpdate.Handler = OnBossInfoUpdate;
        m_subBossInfoSelf = EventManager.Subscribe("net:boss_info_self");
        m_subBossInfoSelf.Handler = OnBossInfoSelf;
        m_subBossBattle = EventManager.Subscribe("net:boss_battle");
        m_subBossBattle.Handler = OnBossBattle;
    }

    public void Unsubscribe()
    {
        m_subBossInfo.Unsubscribe();
        m_subBossInfoUpdate.Unsubscribe();
        m_subBossInfoSelf.Unsubscribe();
        m_subBossBattle.Unsubscribe();
    }

    // 可以战斗后, 留给鼓舞的时间
    const float READY_TIME = 5.0f;
    /// <summary>
    /// Set by Ready, and cleared only by Fight once it either gives up or sends the enter request.
    /// </summary>
    bool m_ready;
    float m_readyTimer;

    // 复活等待倒计时结束后可以再战
    public void Update(float deltaTime)
    {
        // After Ready, Fight runs every frame once READY_TIME has passed, until it clears m_ready;
        // it keeps retrying while the scene is not playable or a record is playing.
        if (m_ready)
        {
            m_readyTimer -= deltaTime;
            if (m_readyTimer <= 0)
            {
                Fight();
            }
        }
        if (m_bossInfo == null || m_bossInfo.m_startCoolTime <= 0)
        {
            return;
        }
        // Cooldown countdown: with 0.3 s left and a 0.5 s frame the value becomes -0.2, is clamped
        // to 0, and Ready starts the five-second wait.
        m_bossInfo.m_startCoolTime -= deltaTime;
        if (m_bossInfo.m_startCoolTime <= 0)
        {
            m_bossInfo.m_startCoolTime = 0;
            Ready();
        }
    }

    void Ready()
    {
        EventManager.Notify("boss:battle_ready");
        m_ready = true;
        m_readyTimer = READY_TIME;
    }

    // 在BOSS场景里, 可以战斗时就向BOSS发起战斗
    void Fight()
    {
        SceneManager sm = Globals.Instance.SceneManager;
        // Leaving the boss scene, or losing the info, cancels the pending fight instead of sending
        // it.
        if (m_bossInfo == null || sm.SceneID != m_bossInfo.m_sceneId)
        {
            m_ready = false;
        }
        else if (sm.m_playable && !BattleRecord.m_isPlaying)
        {
            m_ready = false;
            NetSender.Instance.SendEnterBossBattle(m_bossInfo.m_sceneId);
        }
    }

    // BOSS详细信息(进入BOSS场景时): 场景, 血量上限, 等级, 名字
    void OnBossInfo(object[] args)
    {
        BossInfo bi = (BossInfo)args[0];
        // A full message for the same scene lacks the ranks and the player's own fields, so those
        // are carried over from the old object; a message for a different scene replaces
        // everything.
        if (m_bossInfo != null && m_bossInfo.m_sceneId == bi.m_sceneId)
        {
            bi.m_ranks = m_bossInfo.m_ranks;
            bi.m_startCoolTime = m_bossInfo.m_startCoolTime;
            bi.m_selfDamage = m_bossInfo.m_selfDamage;
            bi.m_inspireCnt = m_bossInfo.m_inspireCnt;
            bi.m_reviveCnt = m_bossInfo.m_reviveCnt;
        }
        m_bossInfo = bi;
        EventManager.Notify("boss:info", new object[] { m_bossInfo });
    }

    // 以下两种信息只有部分字段, 合并到详细信息上
    void OnBossInfoUpdate(object[] args)
    {
        BossInfo bi = (BossInfo)args[0];
        if (m_bossInfo == null)
        {
            return;
        }
        m_bossInfo.m_hp = bi.m_hp;
        m_bossInfo.m_ranks = bi.m_ranks;
        EventManager.Notify("boss:rank", new object[] { m_bossInfo });
    }

    void OnBossInfoSelf(object[] args)
    {
        BossInfo bi = (BossInfo)args[0];
        if (m_bossInfo == null)
        {
            return;
        }
        m_bossInfo.m_startCoolTime = bi.m_startCoolTime;
        m_bossInfo.m_selfDamage = bi.m_selfDamage;
        m_bossInfo.m_inspireCnt = bi.m_inspireCnt;
        m_bossInfo.m_reviveCnt = bi.m_reviveCnt;
        EventManager.Notify("boss:info_self", new object[] { m_bossInfo });
        // A cooldown of 0 or less means the player may fight now, so Ready is called without
        // waiting for Update.
        if (m_bossInfo.m_startCoolTime > 0)
        {
            EventManager.Notify("boss:battle_wait_start");
        }
        else
        {
            Ready();
        }
    }

    void OnBossBattle(object[] args)
    {
        // LocalLogic attaches m_bossInfo to the player for BOSS-type records.
        ixtador.BattleRecord rec = (ixtador.BattleRecord)args[0];
        LocalLogic.StartBattleRecord(rec);
    }
}
