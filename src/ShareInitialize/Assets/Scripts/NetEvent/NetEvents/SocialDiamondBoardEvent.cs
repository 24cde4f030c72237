/// <summary>
/// Holds string constants that name events, grouped under section comments; every value has the
/// form prefix:name, and every value in the class is distinct. Because they are const, the strings
/// are copied at compile time into the code that uses them, so changing a value means recompiling
/// every assembly that refers to it. Nothing here forces a value's prefix to match its group or
/// keeps casing consistent. The exact string, not the constant's name, is what must agree with any
/// code that compares events, and a new value must not reuse an existing string.
/// </summary>
public static class MWEvents {
    //网络相关
    public const string Net_SocialInfo              = "net:social_info";
    public const string Net_SocialEvent             = "net:social_event";
    /// <summary>
    /// The value is net:chat_log, without the social part of the constant's name, so anything keyed
    /// by the raw string must use that form.
    /// </summary>
    public const string Net_SocialChatLog           = "net:chat_log";
    public const string Net_LoginStart              = "net:login_start";
    public const string Net_LoginEnd                = "net:login_end";
    /// <summary>
    /// net:chat is a prefix of net:chat_log, so code that matched these by prefix rather than by
    /// equality would catch both.
    /// </summary>
    public const string Net_Chat                    = "net:chat";
    public const string Net_SocialDiamondBoard      = "net:social_diamond_board";
    public const string Net_SocialDiamondInfo       = "net:social_diamond_info";
    public const string Net_ArmyActivityInfo        = "net:army_activity_info";
    public const string Net_ArmyBattleEnter         = "net:army_battle_enter";
    public const string Net_ArmyBattleStart         = "net:army_battle_start";
    public const string Net_ArmyBattleInfoAfterRecord = "net:army_battle_info_after_record";
    public const string Net_ArmyInfoUpdate          = "net:army_info_update";
    /// <summary>
    /// The value departs from the constant's name: it is net:m_armyInspire, with an m_ prefix and
    /// camel case instead of underscores.
    /// </summary>
    public const string Net_ArmyPvpInspire          = "net:m_armyInspire";
    public const string Net_QuestRefresh            = "net:quest_refresh";
    public const string Net_QuestReturn             = "net:quest_return";
    public const string Net_ActorEnter              = "net:actor_enter";
    public const string Net_ActorLeave              = "net:actor_leave";
    public const string Net_ShowItem                = "net:show_item";
    public const string Net_ShowEquip               = "net:show_equip";
    public const string Net_UnlockRefresh           = "net:unlock_refresh";
    public const string Net_Unlock                  = "net:unlock";
    public const string Net_AutoBattle              = "net:auto_battle";
    public const string Net_CharLogin               = "net:char_login";
    /// <summary>
    /// The value uses the elite: prefix rather than net:, so grouping events by prefix puts this
    /// one outside the net: entries around it.
    /// </summary>
    public const string Net_EliteInfo               = "elite:info";
    public const string Net_DailyRewardReturn       = "net:daily_reward_return";
    public const string Net_Mail                    = "net:mail";
    public const string Net_EnterBossScene          = "net:enter_boss_scene";
    public const string Net_Disconnect              = "net:disconnect";
    public const string Net_GMResponse              = "net:gm_response"; //GM
    public const string Net_ServerDown              = "net:server_down";
    public const string Net_TeamPVEBattle           = "net:team_pve_battle";

    /// <summary>
    /// The value is net:deposit_id, without the Get from the constant's name.
    /// </summary>
    public const string Net_GetDepositId            = "net:deposit_id";

    //场景相关
    public const string Scene_Changed               = "scene:changed";
    public const string Scene_Loaded                = "scene:loaded";
    public const string Scene_BackTown              = "scene:back_town";

    //战斗相关
    public const string Battle_EnterTrigger         = "battle:enter_trigger";
    public const string Battle_Start                = "battle:start";
    public const string Battle_End                  = "battle:end";
    public const string Battle_Damage               = "battle:damage";
    /// <summary>
    /// skillstart is a single word, unlike the underscored battle:enter_trigger above, so a lookup
    /// using the underscored style would not match.
    /// </summary>
    public const string Battle_SkillStart           = "battle:skillstart";

    //Actor相关
    public const string Actor_Destroy               = "actor:destroy";

    //Prop相关
    public const string Actor_PropChanged           = "prop:valueChanged";

    //GUI相关
    public const string Gui_ButtonClick             = "gui:button_click";
    public const string Gui_OpenYaoQianShu          = "gui:open_yaoqianshu";
    public const string Gui_Shortcut                = "gui:shortcut";
    /// <summary>
    /// This value and several GUI values below use camel case after the colon, so exact-string
    /// matches must keep that casing.
    /// </summary>
    public const string Gui_BattleRewardEffect      = "gui:battleRewardEffect";
    public const string Gui_NpcTalk                 = "gui:npc_talk";
    public const string Gui_InstanceWindow          = "gui:instanceWindow";
    /// <summary>
    /// The value gui:battleWinWindow has a Window suffix that the constant's name lacks;
    /// Gui_BattleFail below does the same.
    /// </summary>
    public const string Gui_BattleWin               = "gui:battleWinWindow";
    public const string Gui_PVPResult               = "gui:pvp_result";
    public const string Gui_BattleFail              = "gui:battleFailWindow";
    public const string Gui_DockOpenClose           = "gui:dock_open_close";
    public const string Gui_CloseAllWindow          = "gui:close_all_window";

    //社交相关
    public const string Social_MarkRead             = "social:mark_read";
    public const string Social_MarkAllRead          = "social:mark_all_read";

    //Boss相关
    public const string Boss_SetTimer               = "boss:set_timer";
    public const string Boss_Info                   = "boss:info";
    public const string Boss_Rank                   = "boss:rank";
    /// <summary>
    /// boss:info_self shares the boss:info start with Boss_Info, so only a full-string comparison
    /// keeps them apart.
    /// </summary>
    public const string Boss_InfoSelf               = "boss:info_self";
    public const string Boss_BattleWaitStart        = "boss:battle_wait_start";
    public const string Boss_BattleReady            = "boss:battle_ready";

    //系统相关
    public const string System_Reset                = "system:reset";

    //Platform相关
    public const string Platform_LoginReturn        = "platform:login_return";
    public const string Platform_LoginOk            = "platform:login_ok";
    public const string Platform_LoginResult        = "platform:login_result";
    public const string Platform_ChargeOk           = "platform:charge_ok";
    public const string Platform_ChargeError        = "platform:charge_error";
    public const string Platform_ChargeResult       = "platform:charge_result";
    public const string Platform_LeavePlatform      = "platform:leave_platform";
    public const string Platform_UpdateResult       = "platform:update_result";

    // 喝药相关事件
    public const string Drug_Eat = "Drug:EatDrug";
    // 转盘
    public const string Lottery_RewardInfo          = "lottery:info";
    public const string Costume_PlayerInfo          = "costume:player_info";
    public const string Costume_RankInfo            = "costume:rank_info";

    public const string Guard_Info = "guard:info";
    public const string Star_Update = "star:update";
    public const string Star_ExpUpdate = "star:expupdate";

    public const string Duel_Update = "duel:update";

    /// <summary>
    /// title:info shares the :info ending with boss:info, guard:info and elite:info; only the
    /// prefix tells them apart.
    /// </summary>
    public const string Title_Info = "title:info";
    public const string Title_Select = "title:select";
    //神堂战
    public const string GodBattle_Info  = "GodBattle:info";
    /// <summary>
    /// GodBattleOwn and GodBattleCup are separate prefixes from GodBattle, so these three values do
    /// not share one prefix, and the cup value ends in a capital Info.
    /// </summary>
    public const string GodBattle_OwnInfo = "GodBattleOwn:info";
    public const string GodBattle_CupInfo  = "GodBattleCup:Info";

    //AppleStore
    public const string AppStore_Purchase = "appstore:purchase";
}
