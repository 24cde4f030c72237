/*
 * A tooltip panel that holds one content view per child of "content" and shows one at a time.
 * Awake maps each child's TooltipContent subclass name, without the "TooltipContent_" prefix, to
 * its index. Set looks up the requested Type by name and activates only that child. It fills the
 * child with the data and sizes the background from the child's Size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tooltip : MonoBehaviour
{
    /// <summary>
    /// tooltip内容种类
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Each name must match a TooltipContent_ subclass under "content", for example Item and
        /// TooltipContent_Item.
        /// </summary>
        Simple,
        Item,
        Equip,
        Strengthen,
        RecruitPet,
        Pet,
        Skill,
    }

    /// <summary>
    /// 白底背景
    /// </summary>
    MWCommonPanel m_bg;

    /// <summary>
    /// 所有可能的内容
    /// </summary>
    TooltipContent[] m_contents;

    /// <summary>
    /// tooltip类型映射到Type
    /// </summary>
    Dictionary<string, int> m_typeMapping;

    /// <summary>
    /// 整个东西的大小
    /// </summary>
    public Vector2 m_size;

    void Awake()
    {
        m_typeMapping = new Dictionary<string, int>();
        m_bg = transform.Find("bg").GetComponent<MWCommonPanel>();
        Transform contentTrans = transform.Find("content");

        m_contents = new TooltipContent[contentTrans.childCount];
        for(int i = 0; i < contentTrans.childCount; i++)
        {
            Transform child = contentTrans.GetChild(i);
            // Every child of "content" needs a TooltipContent component, since its type name is
            // read next.
            m_contents[i] = child.GetComponent<TooltipContent>();

            string type = m_contents[i].GetType().Name.Replace("TooltipContent_", string.Empty);
            // Two children with the same content class would make Add throw here.
            m_typeMapping.Add(type, i);
        }
    }
    
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 设置一个tooltip的东西
    /// </summary>
    public void Set(Type type, params object[] data)
    {
        // A Type with no matching child throws KeyNotFoundException.
        int index = m_typeMapping[type.ToString()];
        for (int i = 0; i < m_contents.Length; i++)
        {
            if (i == index)
            {
                m_contents[i].gameObject.SetActiveRecursively(true);
                m_contents[i].SetContent(data);
                // Adds 10 units of padding to each axis. For example, content (200,80) gives
                // (210,90).
                m_bg.m_size = m_contents[i].Size + new Vector2(10f, 10f);
                m_size = m_bg.m_size;
            }
            else
            {
                m_contents[i].gameObject.SetActiveRecursively(false);
            }
        }
    }
}

/// <summary>
/// Base for the views Tooltip switches between. The subclass name picks the Type, SetContent
/// receives Set's data, and Size drives the background size.
/// </summary>
public abstract class TooltipContent : MonoBehaviour
{
    public abstract Vector2 Size { get; }
    public abstract void SetContent(params object[] args);
}
