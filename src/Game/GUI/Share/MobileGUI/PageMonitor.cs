/*
 * Row of page dots centered on this object. SetPageCount adds or removes dots and SetPage picks
 * the current one. Both only mark the row dirty, and the next Update lays the dots out and plays
 * "fill" or "empty" on each. Update also reacts to edits of m_spacing.
 */
using System.Collections.Generic;
using UnityEngine;

public class PageMonitor : MonoBehaviour
{
    public PackedSprite m_pagePointPrefab;
    public int m_spacing;

    List<PackedSprite> m_pagePoints = new List<PackedSprite>();
    int m_currentPage;
    int m_oldSpacing;
    bool m_dirty;

    private void Awake()
    {
    }

    void Update()
    {
        if (m_oldSpacing != m_spacing)
        {
            m_dirty = true;
            m_oldSpacing = m_spacing;
        }

        if (m_dirty)
        {
            //对中排列
            int pageCount = m_pagePoints.Count;
            if (pageCount > 0)
            {
                // Example: width 20, 3 dots, spacing 10 gives a line of 80, left -40, and dot
                // centers -30, 0, 30.
                float lineWidth = (m_pagePointPrefab.width * pageCount) + ((pageCount - 1) * m_spacing);
                float halfLineWidth = lineWidth * 0.5f;
                float left = -halfLineWidth;
                for (int i = 0; i < m_pagePoints.Count; i++)
                {
                    m_pagePoints[i].transform.localPosition = new Vector3(
                        left + ((m_pagePointPrefab.width + m_spacing) * i) + m_pagePointPrefab.width * 0.5f, 0);
                    if (m_currentPage == i)
                    {
                        m_pagePoints[i].PlayAnim("fill");
                    }
                    else
                    {
                        m_pagePoints[i].PlayAnim("empty");
                    }
                }
            }
            m_dirty = false;
        }
    }

    public void SetPageCount(int page)
    {
        int offset = page - m_pagePoints.Count;
        if (offset > 0)
        {
            for (int i = 0; i < offset; i++)
            {
                AddPage();
            }
        }
        else if (offset < 0)
        {
            // Destroys the dots from index page onward, then drops them from the list; an equal
            // count changes nothing.
            for (int i = page; i < m_pagePoints.Count; i++)
            {
                Destroy(m_pagePoints[i].gameObject);
            }
            m_pagePoints.RemoveRange(page, -offset);
            m_dirty = true;
        }
    }

    void AddPage()
    {
        PackedSprite pagePoint = (PackedSprite)Instantiate(m_pagePointPrefab);
        pagePoint.transform.parent = transform;
        m_pagePoints.Add(pagePoint);
        m_dirty = true;
    }

    public void SetPage(int page)
    {
        m_currentPage = page;
        m_dirty = true;
    }
}
