/*
 * Guild creation tab: Awake shows the creation price from the pay table, clears the name field and
 * wires the two buttons. OK sends a create request only for a name that passes both the label's
 * character check and the sensitive-word check, then closes the window. Cancel just closes it.
 */
using UnityEngine;

public class TabJunTuanCreate : UI_TabContent
{
    protected override void Awake()
    {
        base.Awake();

        this.GetComp<SpriteText>("text1").Text = GUIColors.C5 + "创建公会需要" + Globals.Instance.PayTable.GetCreateArmyMoney() + "银币";
        this.GetComp<SpriteText>("text2").Text = GUIColors.C1 + "成员获得声望可增加公会经验";

        MWTextField input = this.GetComp<MWTextField>("value");
        input.Text = string.Empty;

        UIButton okBtn = this.GetComp<UIButton>("okBtn");
        okBtn.SetValueChangedDelegate((IUIObject ui) =>
        {
            string url = input.Text;

            if (input.m_textLabel.HasInvalidChar(url) || !Globals.Instance.SensitiveWordTable.CheckUserNameValid(url))
            {
                Globals.Instance.GUIManagerMobile.ShowMessageBox("无效的公会名",
                        MessageBoxMobile.ButtonType.OK);
                return;
            }

            NetSender.Instance.SendCreateArmy(input.Text);

            Close();
        });

        UIButton cancleBtn = this.GetComp<UIButton>("cancleBtn");
        cancleBtn.SetValueChangedDelegate((IUIObject ui) =>
        {
            Close();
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
    }

    void Close()
    {
        // The window root is two levels above this tab, so destroying it removes the whole window
        // and not just this tab.
        GameObject gameObj = transform.parent.parent.gameObject;
        Destroy(gameObj);
    }
}
