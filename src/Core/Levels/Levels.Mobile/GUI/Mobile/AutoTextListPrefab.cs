/*
 * Stacks SpriteText rows built from a prefab under this page, reusing rows between calls, and
 * applies one clipping rectangle to every row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class AutoTextListPrefab : MWGUIPageMobile
{
	public GameObject m_textPrefab;
	private float m_high;
	private float m_num = 1;
	private List<SpriteText> m_textList = new List<SpriteText>();
	
    public AutoTextListPrefab()
    {

    }

    protected override void Awake()
    {
        base.Awake();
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
	
	/// <summary>
	/// Lays rows top-down from y 0, each below the previous one by its pixel height plus num, and
	/// returns the total height. Two rows of height 20 with num 4 sit at 0 and -24 and return 48.
	/// Rows beyond list.Count are blanked, not destroyed, so later calls can reuse them.
	/// </summary>
	public float UpdateTextList(List<string> list, float num, string color)
	{
		m_num = num;
		m_high = 0;
		int count = m_textList.Count;	//之前已经有生存的条目
		
		for (int i=0;i<list.Count;++i)
		{
			SpriteText st;
			if (i < count)
			{
				st = m_textList[i];
			}
			else
			{
				GameObject go = Object.Instantiate(m_textPrefab) as GameObject;
				go.transform.parent = transform;
				go.name = "text" + i;
				st = go.GetComponent<SpriteText>();
				m_textList.Add(st);
			}
			st.transform.localPosition = new Vector3(0, -m_high, -0.1f);
			st.Text = color + list[i];
			
			m_high += (st.PixelSize.y + m_num);
		}
		for (int i=list.Count;i<m_textList.Count;++i)
		{
			m_textList[i].Text = string.Empty;
		}
		return m_high;
	}
	
	public Rect ClippingRect
	{
		set
		{
			for(int i=0;i<m_textList.Count;++i)
			{
				m_textList[i].ClippingRect = new Rect3D(value);
			}
		}
	}
}
