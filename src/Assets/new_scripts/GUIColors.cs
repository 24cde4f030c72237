/*
 * Holds color markup strings of the form "[#rrggbb]" as static fields. The m_ fields come from
 * field initializers, and the C-series fields are set in the static constructor. The language runs
 * that constructor once, before the first use of any GUIColors member. The constructor also hands
 * pairs of these tags to MWSuperLabel.AddMouseOverColor.
 */
using UnityEngine;
public static class GUIColors
{
	public static string m_normalText = "[#ffffff]";
	public static string m_highlightText1 = "[#bc9303]";
	public static string m_highlightText2 = "[#e0db9b]";
	
	//miGaoLiang
	public static string m_gray1 = "[#625f2c]";

	public static string m_lime = "[#00FF00]";

	//yeJiHong
	public static string m_palevioletred = "[#DB7093]";

	//shenQingLv
	public static string m_darkolivegreen = "[#556B2F]";

	//orange
	public static string m_orange = "[#FFA500]";

    //red
    public static string m_rad = "[#ff0000]";

	/// <summary>
	/// Field initializers above have already run when this body starts, so the m_ strings are set
	/// before the C-series.
	/// </summary>
	static GUIColors()
	{
        //C1，金
        C1 = "[#f7e7c5]";
        //C3，橙
        C3 = "[#f0981a]";
        //C4，绿
        C4 = "[#62e810]";
        //C5，金3
        C5 = "[#ffc823]";
        //C6，蓝
        C6 = "[#00eaff]";
        //C7，粉
        C7 = "[#cc3ec9]";
        //C9，红
        C9 = "[#ff2020]";

        //C13，黄
        C13 = "[#a6e302]";
        //C14，粉2
        C14 = "[#fa1f5d]";
        //C15，高亮黄
        C15 = "[#ffef42]";
        //C16，白
        C16 = "[#ffffff]";

        //C2，橙
        C2 = "[#f7941d]";
        //C8，橙2
        C8 = "[#ff5f20]";
        //C10，label的选中色高亮白黄
        C10 = "[#fff9b3]";
        //C11，黑灰
        C11 = "[#4f4f4f]";
        //C12，蓝灰
        C12 = "[#70b9ce]";

        // Each call passes a base tag first and a second tag after it. C2 is paired with C4, and
        // the other listed tags are paired with C10. C3, C5, C12 and C13 through C16 get no pair.
        MWSuperLabel.AddMouseOverColor(C2, C4);
        MWSuperLabel.AddMouseOverColor(C1, C10);
        MWSuperLabel.AddMouseOverColor(C4, C10);
        MWSuperLabel.AddMouseOverColor(C6, C10);
        MWSuperLabel.AddMouseOverColor(C7, C10);
        MWSuperLabel.AddMouseOverColor(C8, C10);
        MWSuperLabel.AddMouseOverColor(C9, C10);
        MWSuperLabel.AddMouseOverColor(C11, C10);
	}
    
    /// <summary>
    /// Strings are passed by value, so assigning a new string to one of these later does not change
    /// the pairs already handed to MWSuperLabel.
    /// </summary>
    public static string C1, C3, C4, C5, C6, C7, C9, C13, C14, C15, C16, C2, C8, C10, C11, C12;
}
