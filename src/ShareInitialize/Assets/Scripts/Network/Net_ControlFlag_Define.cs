/// <summary>
/// Three plain data structs. ServerDetailData holds int and float values plus an int aptitude
/// block, TowerBattleRecData pairs a stage id with a TowerReward, and TeamPVEData holds five int
/// counters. Being structs, they copy their fields on assignment, and a default instance has every
/// numeric field at zero.
/// </summary>
public struct ServerDetailData
{
    public int LiLiang;
    public int ZhiLi;
    public int MinJie;
    public int WuLiGongJi;
    public int WuLiFangYu;
    public int MoFaGongJi;
    public int MoFangFangYu;
    public int TongYongGongJi;
    public float MingZhong;
    public float ShanBi;
    public float BaoJi;
    public float GeDang;
    public float RenXing;
    public float PoJi;
    public float BaoJiLv;
    public float GeDangLv;
    public float maxHealth;
    public float GongSu; //攻速加成

    public int WuGongZiZhi; //  物理攻击资质
    public int MoGongZiZhi;  //魔法攻击资质
    public int MingZhongZiZhi; //命中资质
    public int BaoJiZiZhi;  //暴击资质
    public int PoJiZiZhi; //破击资质
    public int JiaSuZiZhi; //加速资质


}

public struct TowerBattleRecData
{
    public int m_stageId;
    public ixtador.TowerReward m_reward;
}

public struct TeamPVEData
{
    public int m_honor;
    public int m_medal;
    public int m_medalCount;
    public int m_money;
    public int m_stage;
}
