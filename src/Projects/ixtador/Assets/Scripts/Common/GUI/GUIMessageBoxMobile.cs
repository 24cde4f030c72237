/*
 * Edits a guild's QQ number, announcement and introduction. Start runs a coroutine that wires the
 * buttons and input validators, asks the server for the guild's private info, and subscribes to
 * "army:message". That handler fills the fields and keeps a copy in m_oldMessage. On save, each
 * field is compared with that copy, and the changes are sent via NetSender before the page is
 * closed through m_tabMyArmy. The subscription is dropped in OnDestroy.
 */
using System.Collections;
using UnityEngine;

public class armyMessageSet : MWGUIPageMobile {
    /// <summary>
    /// Byte limits for the text validators below; the QQ limit is checked against character count
    /// on save.
    /// </summary>
    const int JIESHAO_BYTES_COUNT = 224;
    const int GONGGAO_BYTES_COUNT = 210;
    const int QQ_BYTES_COUNT = 15;
    UIButton m_save;
    UIButton m_cancle;

    MWTextField m_textFieldQQ;
    MWTextField m_textFieldBoard;
    MWTextField m_textFieldDes;


    SpriteText m_QQ;
    SpriteText m_board;
    SpriteText m_des;
    ArmyMessage m_oldMessage;

    ISubscriber m_subMess;

    [HideInInspector]
    public int m_armyID;

    [HideInInspector]
    public TabMyArmy m_tabMyArmy;

    protected override void Awake() {
        base.Awake();
        m_cancle = (UIButton)GetComp<UIButton>("cancleBtn");
        m_save = (UIButton)GetComp<UIButton>("saveBtn");
        m_textFieldQQ = (MWTextField)GetComp<MWTextField>("innerFrame1/value1");
        m_textFieldBoard = (MWTextField)GetComp<MWTextField>("innerFrame2/value2");
        m_textFieldDes = (MWTextField)GetComp<MWTextField>("innerFrame3/value3");
        m_QQ = GetComp<SpriteText>("text1");
        m_QQ.Text = GUIColors.C1 + "公会QQ";
        m_board = GetComp<SpriteText>("text2");
        m_board.Text = GUIColors.C1 + "公会公告";
        m_des = GetComp<SpriteText>("text3");
        m_des.Text = GUIColors.C1 + "公会介绍";

        m_oldMessage = new ArmyMessage();
    }

    protected override void Start() {
        base.Start();
        StartCoroutine(DoRun());
    }

    IEnumerator DoRun() {
        // 保存所填写的信息
        m_save.SetValueChangedDelegate(delegate(IUIObject ui) {
            string strQQ = m_textFieldQQ.Text;
            string strBoard = m_textFieldBoard.Text;
            string strDes = m_textFieldDes.Text;
            bool bStr = false;
            int qqvalue = 0;
            if (strQQ.Length > QQ_BYTES_COUNT) {
                Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "输入QQ位数不合法，请重新输入", MessageBoxMobile.ButtonType.OK);
            }
            // An empty QQ is sent as -1, while a numeric one marks the form as changed even if it
            // equals the old value.
            if (strQQ != string.Empty) {
                bool isnum = int.TryParse(strQQ, out qqvalue);
                if (!isnum) {
                    if (strQQ.Length > 0) {
                        Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "输入QQ内容不合法，请重新输入", MessageBoxMobile.ButtonType.OK);
                    }
                }
                else {
                    bStr = true;
                }
            }
            else {
                qqvalue = -1;
                bStr = true; ;
            }
            // A QQ equal to the stored one is sent as 0; for example, old 12345 and typed "12345"
            // give qqvalue 0.
            if (qqvalue == m_oldMessage.m_qq) {
                qqvalue = 0;
            }
            // Unchanged text is sent as an empty string, and only a real change sets bStr.
            if (strBoard.Equals(m_oldMessage.m_board)) {
                strBoard = string.Empty;
            }
            else {
                bStr = true;
            }
            if (strDes.Equals(m_oldMessage.m_des)) {
                strDes = string.Empty;
            }
            else {
                bStr = true;
            }
            //敏感词库过滤
            SensitiveWordTable sensitiveWordTable = Globals.Instance.SensitiveWordTable;
            // Filtering runs after the comparison, so unchanged fields are filtered as empty
            // strings.
            strBoard = sensitiveWordTable.GetWord(strBoard);
            strDes = sensitiveWordTable.GetWord(strDes);
            if (bStr) {
                NetSender.Instance.SendSetArmyDetail(qqvalue, strBoard, strDes);
                m_tabMyArmy.CloseArmySet();
            }
        });
        // 取消 关闭当前页面
        m_cancle.SetValueChangedDelegate(delegate(IUIObject ui) {
            m_tabMyArmy.CloseArmySet();
        });
        m_textFieldBoard.m_validateCallback = (str) => {
            // Counts bytes in the platform's default encoding, so a multi-byte character uses more
            // than one unit of the 210 limit.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(str);

            if (bytes.Length > GONGGAO_BYTES_COUNT)
            {
                return false;
            }
            return true;
        };
        //检测输入信息合法性
        m_textFieldDes.m_validateCallback = (str) => {
            byte[] bytes = System.Text.Encoding.Default.GetBytes(str);

            if (bytes.Length > JIESHAO_BYTES_COUNT)
            {
                return false;
            }
            return true;
        };
        NetSender.Instance.SendGetArmyList(ixtador.GetArmyType.GetPrivateInfo, 1, m_armyID);
        m_subMess = EventManager.Subscribe("army:message");
        m_subMess.Handler = (args) => {
            m_oldMessage.Parse((ixtador.S2C_QQInfo)args[0]);
            // Both 0 and -1 display as an empty box, matching the -1 sent for an emptied QQ on
            // save.
            m_textFieldQQ.Text = m_oldMessage.m_qq == 0 || m_oldMessage.m_qq == -1 ? string.Empty : m_oldMessage.m_qq.ToString();
            m_textFieldBoard.Text = m_oldMessage.m_board;
            m_textFieldDes.Text = m_oldMessage.m_des;
        };
        // Everything above runs synchronously on the frame Start is called; the single yield only
        // ends the coroutine.
        yield return null;
    }
    protected override void Update() {
        base.Update();
    }
    protected override void OnDestroy() {
        base.OnDestroy();
        if (m_subMess != null) {
            m_subMess.Unsubscribe();
        }
    }
}
