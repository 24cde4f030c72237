/*
 * A window for choosing between two display styles, shown as radio buttons rbtn0 and rbtn1 with
 * labels text0 and text1. Picking a button stores style 1 or 2 under the bloom option in the main
 * player's settings dictionary. It then turns bloom on only for style 2 and sends the whole
 * dictionary to the server. Start selects the saved style, or style 2 if none valid is stored. The
 * close button destroys the window.
 */
using System.Collections.Generic;
using UnityEngine;
using ixtador;

public class StyleWindow : MonoBehaviour
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    UIButton m_btn;
    SpriteText m_title;
    int m_style;
    UIRadioBtn[] m_rBtns = new UIRadioBtn[2];
    protected void Awake()
    {
        // In edit mode no children are looked up, so m_rBtns stays empty and Start skips
        // selection.
        if (!Application.isPlaying)
        {
            return;
        }

        m_title = transform.Find("titleBg/name").GetComponent<SpriteText>();
        m_title.Text = GUIColors.C10 + "选择画面风格";
        string[] styleNames = new string[2]{"清新风格", "华丽风格"};
        for (int i = 0; i < m_rBtns.Length; i++)
        {
            m_rBtns[i] = transform.Find("rbtn" + i).GetComponent<UIRadioBtn>();
            // The copy is needed because the for variable is shared. Without it, every handler
            // would see i == 2 after the loop.
            int index = i;
            m_rBtns[i].SetValueChangedDelegate(ui =>
            {
                 UIRadioBtn rBtn = ui as UIRadioBtn;
                 // Only the button that becomes checked acts. The one being unchecked is ignored.
                 if (rBtn.Value)
                 {
                     // Buttons map to styles by position: rbtn0 is 1 and rbtn1 is 2.
                     m_style = index + 1;
                     Dictionary<int, int> systems = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_systems;
                     if (systems.ContainsKey((int)SystemSettings.SYSTEM_KEY.SYSTEM_BLOOM_OPTION))
                     {
                         systems[(int)SystemSettings.SYSTEM_KEY.SYSTEM_BLOOM_OPTION] = m_style;
                     }
                     else
                     {
                         systems.Add((int)SystemSettings.SYSTEM_KEY.SYSTEM_BLOOM_OPTION, m_style);
                     }
                     Debug.Log(m_style);
                     LocalLogic.BloomEnabled = (m_style == 2);
                     NetSender.Instance.SendUpdateSetting(systems);
                 }
            });

            SpriteText text = transform.Find("text" + i).GetComponent<SpriteText>();
            text.Text = GUIColors.C5 + styleNames[i];
        }

        m_btn = transform.Find("btn").GetComponent<UIButton>();
        m_btn.SetValueChangedDelegate(ui =>
        {
            Destroy(gameObject);
        });
    }

    void Start()
    {
        if (m_rBtns[1] != null)
        {
            int style = 2;
            int saved;
            Dictionary<int, int> systems = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro.m_systems;
            // The saved value is used only if it is in 1..2. For example, a stored 0 or 5 falls
            // back to 2.
            if (systems.TryGetValue((int)SystemSettings.SYSTEM_KEY.SYSTEM_BLOOM_OPTION, out saved) && saved >= 1 && saved <= m_rBtns.Length)
            {
                style = saved;
            }
            m_rBtns[style - 1].Value = true;
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
}
