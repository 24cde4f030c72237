/*
 * Shows one row of a match-watch list as "round N winner: name", using a Chinese numeral for N.
 * Toggling the row's radio button writes the selected round and the look-button visibility into
 * the shared BattleLookInfoPrefab.
 */
using ixtador;
using UnityEngine;

public class itemBattleLookInfoPrefab : MWGUIPageMobile {
    UIRadioBtn m_RadoBtnRecord;
    SpriteText m_txt;

    /// <summary>
    /// Must be set before Start, because the label is built there.
    /// </summary>
    public int m_whichWatch = 0;
    public string m_winName = null;

    public BattleLookInfoPrefab m_BattleLookInfo;

    protected override void Awake() {
        base.Awake();
        m_txt = GetComp<SpriteText>("text");
        m_txt.Text = string.Empty;
        m_RadoBtnRecord = this.GetComp<UIRadioBtn>("Btn");
    }
    // Use this for initialization
    protected override void Start() {
        base.Start();
        m_txt.Text = GUIColors.C1 + "第" + MWGUIStringUtility.GetChineseNum(m_whichWatch) + "局胜者：" + m_winName;
        m_RadoBtnRecord.SetValueChangedDelegate(delegate(IUIObject io) {
            // Selecting the row publishes its round; deselecting resets the round to 0 and hides
            // the look button.
            if (m_RadoBtnRecord.Value) {
                m_BattleLookInfo.m_whichWatch = m_whichWatch;
                m_BattleLookInfo.m_isVisLookBtn = true;
            }
            else {
                m_BattleLookInfo.m_whichWatch = 0;
                m_BattleLookInfo.m_isVisLookBtn = false;
            }
        });
    }
    protected override void Update() {

    }
}
