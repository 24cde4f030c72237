/*
 * Sets up the dock in Awake. The open button shows or hides the button container, and each page
 * button gets a handler that checks the page's unlock state, then closes the dock and opens the
 * page. Both opening and closing raise "gui:dock_open_close" with the new state. CloseDock returns
 * early when the dock is already closed, so it never sends a second closing event.
 */
using System;
using UnityEngine;

// The dock at the bottom right of the main UI: "btnOpen" opens and closes it; its buttons ("buttons/<name>")
// open the pages. m_locktypes / m_locktypesV hold the UILockType of each button of its row / its column (-1: open
// from the start); a button opens its page once its feature is unlocked.
public class MainUIDock : MonoBehaviour
{
    private static readonly string[] ROW = { "BeiBao", "JueSe", "HuanShen", "JiNeng", "BaoShi", "KeYing" };
    private static readonly string[] COLUMN = { "SheJiao", "XiTong", "JunTuan" };
    /// <summary>
    /// Indices follow ROW. For example, index 2 ("HuanShen") needs com_pet, while indices 0 and 1
    /// have no lock.
    /// </summary>
    public int[] m_locktypes = { -1, -1, (int)UILockType.com_pet, (int)UILockType.com_skill_puton, (int)UILockType.UI_STONE_HOLE, (int)UILockType.UILockType_SignIn };
    public int[] m_locktypesV = { (int)UILockType.UI_SOCIAL, -1, (int)UILockType.UI_ARMY_INFO_ROOT };

    private Transform m_buttons;
    private bool m_isOpen;

    void Awake()
    {
        m_buttons = transform.Find("buttons");
        transform.Find("btnOpen").GetComponent<UIButton>().SetValueChangedDelegate(OnOpenClose);
        SetPage("BeiBao", () => Globals.Instance.GUIManagerMobile.Create_BeiBao());
        SetPage("JueSe", () => Globals.Instance.GUIManagerMobile.Create_JBPMQ());
        SetPage("HuanShen", () => Globals.Instance.GUIManagerMobile.Create_Pet());
        SetPage("KeYing", () => Globals.Instance.GUIManagerMobile.Create_Sign());
        SetPage("JiNeng", () => Globals.Instance.GUIManagerMobile.Create_Skill());
        SetPage("BaoShi", () => Globals.Instance.GUIManagerMobile.Create_BaoShi());
        SetPage("SheJiao", () => Globals.Instance.GUIManagerMobile.Create_Social());
        SetPage("XiTong", () => Globals.Instance.GUIManagerMobile.Create_System());
        SetPage("JunTuan", () => { if (Globals.PPM.m_armyID > 0) Globals.Instance.GUIManagerMobile.Open_MyArmy(); else Globals.Instance.GUIManagerMobile.Create_JunTuan(); });
        // The dock starts closed, matching the false default of m_isOpen.
        m_buttons.gameObject.SetActiveRecursively(false);
    }

    public bool IsOpen
    {
        get { return m_isOpen; }
    }

    public UIButton GetDockButton(string name)
    {
        return m_buttons.Find(name).GetComponent<UIButton>();
    }

    public void CloseDock()
    {
        if (!m_isOpen)
        {
            return;
        }
        m_isOpen = false;
        m_buttons.gameObject.SetActiveRecursively(false);
        EventManager.Notify("gui:dock_open_close", false);
    }

    public void Reset()
    {
        CloseDock();
    }

    private void OnOpenClose(IUIObject obj)
    {
        if (m_isOpen)
        {
            CloseDock();
            return;
        }
        m_isOpen = true;
        m_buttons.gameObject.SetActiveRecursively(true);
        EventManager.Notify("gui:dock_open_close", true);
    }

    private void SetPage(string name, Action open)
    {
        int row = Array.IndexOf(ROW, name);
        // The name must be in ROW or COLUMN. The lock type is read once here in Awake, so later
        // changes to the arrays don't reach the handler. For example, "JunTuan" is not in ROW, so
        // COLUMN index 2 gives UI_ARMY_INFO_ROOT.
        int lockType = row >= 0 ? m_locktypes[row] : m_locktypesV[Array.IndexOf(COLUMN, name)];
        GetDockButton(name).SetValueChangedDelegate(obj =>
        {
            // A locked page shows a hint made from its lock table description plus a fixed suffix,
            // and the dock stays open.
            if (lockType >= 0 && !Globals.PPM.checkUnlocked((UILockType)lockType))
            {
                ErrorHint.Add(Globals.Instance.UILockTable[(UILockType)lockType].m_desc + "尚未开启");
                return;
            }
            // The dock closes before the page is created, so its buttons are already hidden when
            // the page opens.
            CloseDock();
            open();
        });
    }
}
