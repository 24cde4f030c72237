/*
 * Base class for army tab contents. It holds a TabMyArmy reference and empty virtual hooks for
 * army base info and member lists, which subclasses override.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_MyArmyTabContent : UI_TabContent
{
    [HideInInspector]
    public TabMyArmy m_tabMyArmy;

    public virtual void NotifyArmyBase(ArmyBase baseInfo)
    {
    }

    public virtual void NotifyArmyMember(List<ArmyMember> members)
    {
    }
}
