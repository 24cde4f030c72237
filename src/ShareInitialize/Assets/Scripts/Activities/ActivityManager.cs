/*
 * Declares three enums. The first two number their members from zero in order, while most members
 * of the third carry explicit codes.
 */
using UnityEngine;
using System;

using confint = System.Int32;
using strint = System.Int32;
using keyint = System.Int32;
using floatint = System.Single;

internal enum RiChangHuoDong_Type
{
	BOSS1,
	BOSS2, 
	DuoRenFuBen, 
	CostumeBall, 
	JunTuanZhan, 
	JunTuanBoss,
	CrossServerBattle,
	XianShiZheKou,
	
}
	
internal enum MeiRiRenWu_Type
{
	YaoQianShu, 
	JingJiChang, 
	AthleticsDraw,
	JingYingFuBen,
	ZhanShenTa,
	MaoXianDaoXunBao,
	MaoXianDaoTanXian,
	JunTuanJuanZeng,
	ShiShen, 
	ShangDuiHuSong							//商队护送
	,JueDouChang//决斗场
}

internal enum JiangLi_Type
{
	XinShouJiangLi = 1009, 
	ShangXianJiangLi = 1008,
	ZaiXianJiangLi = 1010,
	PaiMingJiangLi = 1000,
	/// <summary>
	/// This takes the previous value plus one, so MeiRiQianDao is 1001 and BossJiangLi is 1002.
	/// </summary>
	MeiRiQianDao,
	BossJiangLi,
	JunTuanZhanJiangLi = 1017,
	TiLiJiangLi = 1024,
	XinShouLiBao = 1028,
	/// <summary>
	/// Its implicit value is XinShouLiBao plus one, which is 1029, so moving this member would
	/// change that number.
	/// </summary>
	HuoDongJiangLi,
	ShouChongJiangLi = 1022,
	ZhengBaZhanJiangLi = 1033,
	JueDouJiangLi = 1032,

}
