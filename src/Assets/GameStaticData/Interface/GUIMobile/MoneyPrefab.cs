/*
 * Shows the player's money on the child labels "text" and "value" and animates changes. Update
 * polls Globals.PPM every frame. The first value it sees is written straight to the label. Each
 * later change runs NumValueUIEffect from the old value to the new one, with C9 for a drop and C4
 * for a rise.
 */
using UnityEngine;

public class MoneyPrefab : MonoBehaviour
{
    public bool m_showText;

    SpriteText m_text;
    SpriteText m_value;
    int m_currentMoney;

    void Awake()
    {
        m_text = transform.Find("text").GetComponent<SpriteText>();
        m_value = transform.Find("value").GetComponent<SpriteText>();

        m_text.Text = string.Empty;
        m_value.Text = string.Empty;

        // -1 means no value has been shown yet, so the first Update writes the text directly
        // instead of animating.
        m_currentMoney = -1;
    }

	// Use this for initialization
	void Start () 
	{
        ShowText(m_showText);
    }
	
	// Update is called once per frame
	void Update ()
	{
	    if(Globals.PPM != null)
        {
            PlayerPropertyMain ppm = Globals.PPM;
            if(m_currentMoney != ppm.m_money)
            {
                if (m_currentMoney < 0)
                {
                    string str = MWGUIStringUtility.GetMoneyI32(ppm.m_money);
                    m_value.Text = string.Format("{0}{1}", GUIColors.C1, str);
                }
                else
                {
                    NumValueUIEffect.StartEffect(m_value.gameObject, m_currentMoney, ppm.m_money, GUIColors.C1, m_currentMoney > ppm.m_money ? GUIColors.C9 : GUIColors.C4, 1.0f, MWGUIStringUtility.GetMoneyI32);
                }

                // Stored after the effect starts, so the next change animates from this value.
                m_currentMoney = ppm.m_money;
            }
        }

    }

    public void ShowText(bool show)
    {
        m_showText = show;
        if(show)
        {
            m_text.Text = GUIColors.C1+"银币";
        }
        else
        {
            m_text.Text = string.Empty;
        }
    }
}
