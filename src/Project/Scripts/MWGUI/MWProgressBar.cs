/*
 * Sizes a MWCommonPanel2 on the same object to show a fraction: Value is capped at 1, and the
 * panel width becomes Value times m_maxValue at height m_hight. A value of exactly zero hides the
 * panel's renderer instead.
 */
using UnityEngine;

public class MWProgressBar : MonoBehaviour
{
    public float m_maxValue;            // 血条最大宽度
    public float m_hight;                 // 高度
    private MWCommonPanel2 m_panel;                // 血条那东东
    protected float m_value;

    public float Value
    {
        get
        {
            return m_value;
        }
        set
        {
            float tmpV=0.0f;
            
			if(value > 1.0f)
			{
                tmpV = 1.0f;
			}
			else
			{
				tmpV = value;
			}
			m_value = tmpV;
            UpdateProgressBar();
        }
    }

    protected void UpdateProgressBar()
    {
        // Looked up again here in case Value is set before Awake has run.
        if (m_panel == null)
        {
            m_panel = transform.GetComponent<MWCommonPanel2>();
        }

        if (m_panel != null)
        {
            if (m_value == 0.0f)
            {
                m_panel.renderer.enabled = false;
            }
            else
            {
                m_panel.renderer.enabled = true;

                float width = m_value*m_maxValue;
                // Width never drops below two corner widths so both corners fit: with m_maxValue
                // 200 and a corner width of 6, Value 0.03 gives 6, raised to 12, while 0.5 gives
                // 100.
                width = width > m_panel.m_cornerSize.x * 2 ? width : m_panel.m_cornerSize.x*2;
                m_panel.m_size = new Vector2(width,m_hight);
            }
        }
    }

    void Awake()
    {
        m_panel = transform.GetComponent<MWCommonPanel2>();
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public Rect ClippingRect
    {
        set
        {
            m_panel.ClippingRect = value;
        }
    }
}
