/*
 * Builds a 16-cell stone bag grid of instantiated radio buttons, four per row. Cells below
 * m_totalCount show a stone or stay empty; cells at or beyond it show a lock icon that offers a
 * paid bag extension. Selecting a stone reports through m_callBack, and SelectMiss reports when
 * the selected stone disappears. m_bags (slot to stone key) and m_datas are the same dictionaries
 * held by PlayerPropertyMain, so the grid is redrawn only in Start and in NotifyStoneChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class StoneBagPrefab : MWGUIPageMobile
{
	public GameObject m_rBtnPrefab;
	public PackedSprite m_iconPrefab;
	/// <summary>
	/// All per-cell arrays hold 16 entries, so m_totalCount must not exceed 16 for the loops that
	/// index them.
	/// </summary>
	private UIRadioBtn[] m_rBtns = new UIRadioBtn[16];
	private PackedSprite[] m_icons = new PackedSprite[16];
	private PackedSprite[] m_noIcons = new PackedSprite[16];
	private UIButton[] m_lockIcons = new UIButton[16];
	private UIButton m_btnAuto;
	private UIButton m_btnBack;
	private UIButton m_btnEat;
	private PlayerPropertyMain m_ppm;
	/// <summary>
	/// Stone key to reselect on the next grid rebuild, or -1 for none.
	/// </summary>
	private int m_waitBackIndex = -1;
	private int m_totalCount;
	private int m_selectSlot = -1;
	private int m_selectIndex = -1;
	private Dictionary<int, Dictionary<int, int>> m_equips;
	private Dictionary<int, int> m_bags;
	private Dictionary<int, StoneInfo> m_datas;
	private ISubscriber m_subExtentBag;
	/// <summary>
	/// Called with the stone key (or -1), whether the selection was lost, the slot, and 0.
	/// </summary>
	public Action<int, bool, int, int> m_callBack;
	public UI_StoneBag m_uiStoneBag;
	protected override void Awake()
	{
		base.Awake();
		this.m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
		this.m_bags = this.m_ppm.m_stoneBags;
		this.m_totalCount = this.m_ppm.m_totalBagCount;
		this.m_datas = this.m_ppm.m_stones;
		this.m_btnAuto = this.GetComp<UIButton>("btnAuto");
		this.m_btnBack = this.GetComp<UIButton>("btnBack");
		this.m_btnEat = this.GetComp<UIButton>("btnEat");
		for (int i = 0; i < this.m_rBtns.Length; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(this.m_rBtnPrefab) as GameObject;
			gameObject.transform.parent = base.transform;
			// For example, i=5 is column 1, row 1, which places the cell at (170, -222).
			gameObject.transform.localPosition = new Vector3((float)(60 + 110 * (i % 4)), (float)(-112 - 110 * (i / 4)), -0.5f);
			this.m_rBtns[i] = gameObject.GetComponent<UIRadioBtn>();
			this.m_noIcons[i] = gameObject.transform.Find("imgNo").GetComponent<PackedSprite>();
			this.m_lockIcons[i] = gameObject.transform.Find("imgLock").GetComponent<UIButton>();
			this.m_icons[i] = (UnityEngine.Object.Instantiate(this.m_iconPrefab) as PackedSprite);
			this.m_icons[i].transform.parent = this.m_rBtns[i].transform;
			this.m_icons[i].transform.localPosition = new Vector3(0f, 0f, 0.2f);
		}
		this.m_subExtentBag = EventManager.Subscribe("stone:bagextend");
		this.m_subExtentBag.Handler = delegate(object[] args)
		{
			int num = (int)args[0];
			// Newly opened slots get their lock and stone images hidden. The radio buttons stay
			// disabled until the grid is rebuilt.
			for (int j = this.m_totalCount; j < num; j++)
			{
				this.HideStoneImg(j);
				this.HideAllIcon(j);
			}
			this.m_totalCount = num;
		};
		this.EnableEatBtn(false);
	}
	protected override void Start()
	{
		base.Start();
		((AutoSpriteControlBase)this.m_btnAuto).SetValueChangedDelegate(new EZValueChangedDelegate(this.AutoEat));
		((AutoSpriteControlBase)this.m_btnBack).SetValueChangedDelegate(new EZValueChangedDelegate(this.BackBagUI));
		((AutoSpriteControlBase)this.m_btnEat).SetValueChangedDelegate(new EZValueChangedDelegate(this.EnterEatUI));
		this.SetStoneGrid(this.m_bags);
		this.ShowEatBtn();
	}
	public void NotifyStoneChange(object[] args)
	{
		this.m_totalCount = this.m_ppm.m_totalBagCount;
		this.SetStoneGrid(this.m_bags);
		// Drops the selection if its slot was emptied by the change.
		this.SelectMiss();
	}
	protected override void Update()
	{
		base.Update();
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (this.m_subExtentBag != null)
		{
			this.m_subExtentBag.Unsubscribe();
		}
	}
	private void SetStoneGrid(Dictionary<int, int> list)
	{
		for (int i = 0; i < this.m_rBtns.Length; i++)
		{
			UIRadioBtn uIRadioBtn = this.m_rBtns[i];
			if (i < this.m_totalCount)
			{
				if (list.ContainsKey(i))
				{
					int slot = i;
					int key = this.m_bags[i];
					StoneInfo stoneInfo = this.m_datas[key];
					this.ShowStoneImg(i, stoneInfo.m_data.m_icon);
					// Stones the owner reports as not edible show the "no" icon and cannot be
					// selected.
					if (this.m_uiStoneBag.CantBeEaten(stoneInfo))
					{
						this.ShowNoIcon(i);
						uIRadioBtn.Value = false;
						uIRadioBtn.controlIsEnabled = false;
					}
					else
					{
						this.HideAllIcon(i);
						uIRadioBtn.controlIsEnabled = true;
						// slot is declared inside the loop, so each closure keeps its own cell
						// index. The delegate reports only when the button turns on.
						uIRadioBtn.SetValueChangedDelegate(delegate(IUIObject ui)
						{
							if (uIRadioBtn.Value)
							{
								this.SelectStoneCallback(slot);
							}
						});
						// The stone set through SetWaitBack is reselected once, then the marker is
						// cleared.
						if (this.m_waitBackIndex == key)
						{
							uIRadioBtn.Value = true;
							this.m_waitBackIndex = -1;
						}
					}
				}
				else
				{
					this.HideAllIcon(i);
					this.HideStoneImg(i);
					uIRadioBtn.Value = false;
					uIRadioBtn.controlIsEnabled = false;
				}
			}
			else
			{
				this.HideStoneImg(i);
				this.ShowLockIcon(i);
				uIRadioBtn.Value = false;
				uIRadioBtn.controlIsEnabled = false;
				UIButton uIButton = this.m_lockIcons[i];
				// The name lets the delegate recover the index, so "lock12" gives 12.
				uIButton.name = "lock" + i;
				uIButton.SetValueChangedDelegate(delegate(IUIObject ui)
				{
					int slot = int.Parse(ui.name.Substring(4));
					// The price depends on the current total and the clicked slot. The pay box
					// opens only when rmb covers it; otherwise a failure tip is shown.
					int stoneExtendRmb = Globals.Instance.PayTable.GetStoneExtendRmb(this.m_totalCount, slot);
					int rmb = this.m_ppm.m_rmb;
					if (stoneExtendRmb <= rmb)
					{
						Globals.Instance.GUIManagerMobile.ShowPayBox(string.Concat(new object[]
						{
							GUIColors.C1,
							"花费",
							GUIColors.C2,
							stoneExtendRmb,
							"金币",
							GUIColors.C1,
							"扩充背包"
						}), 30016, delegate
						{
							if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_extendStoneBag))
							{
								ErrorHint.AddNetworkDelay();
							}
							else
							{
								Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_extendStoneBag);
								NetSender.Instance.SendextendStoneBag(slot);
							}
						});
					}
					else
					{
						FailTipPublisher.Instance().NotifyFailTip(-1002, SE.DES.ERR_35);
					}
				});
			}
		}
		// Auto-eat needs at least two stones in the bag.
		this.m_btnAuto.controlIsEnabled = (this.m_bags.Count > 1);
	}
	public void SetWaitBack(int index)
	{
		this.m_waitBackIndex = index;
	}
	public void SelectMiss()
	{
		if (this.m_selectSlot == -1)
		{
			return;
		}
		// If the selected slot no longer holds a stone, the owner is told the selection is lost
		// and all selection state resets.
		if (!this.m_bags.ContainsKey(this.m_selectSlot))
		{
			this.m_callBack(this.m_selectIndex, true, -1, -1);
			this.ClearSelection();
			this.m_selectSlot = -1;
			this.m_selectIndex = -1;
		}
	}
	/// <summary>
	/// Does nothing when no slot is selected; otherwise every radio button is cleared. It does not
	/// reset m_selectSlot itself.
	/// </summary>
	public void ClearSelection()
	{
		if (this.m_selectSlot == -1)
		{
			return;
		}
		this.m_rBtns[this.m_selectSlot].Value = false;
		UIRadioBtn[] rBtns = this.m_rBtns;
		for (int i = 0; i < rBtns.Length; i++)
		{
			UIRadioBtn uIRadioBtn = rBtns[i];
			uIRadioBtn.Value = false;
		}
	}
	private void SelectStoneCallback(int slot)
	{
		this.m_selectSlot = slot;
		int num = -1;
		if (this.m_bags.ContainsKey(slot))
		{
			num = this.m_bags[slot];
		}
		this.m_selectIndex = num;
		if (this.m_callBack != null)
		{
			// Reports the stone key (or -1 if the slot is empty), the slot, and 0 for the last
			// argument.
			this.m_callBack(num, false, slot, 0);
		}
	}
	private void AutoEat(IUIObject ui)
	{
		// Asks for confirmation, then sends the auto-eat request unless a stone bag request is
		// still pending.
		MessageBoxMobile messageBoxMobile = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "宝石背包中品质和等级最高的一颗宝石将会吞噬掉背包中其余的宝石，是否确定做样做？", MessageBoxMobile.ButtonType.OKCancel, MessageBoxMobile.IconType.None, MessageBoxMobile.OptionType.None, null, null);
		messageBoxMobile.m_callback = delegate(MessageBoxMobile.ActionType type, bool boo)
		{
			if (type == MessageBoxMobile.ActionType.OK)
			{
				if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_StoneBag))
				{
					ErrorHint.AddNetworkDelay();
				}
				else
				{
					Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_StoneBag);
					NetSender.Instance.SendAutoEat();
				}
			}
		};
	}
	private void BackBagUI(IUIObject ui)
	{
		this.m_uiStoneBag.ClickEatBackBtn();
	}
	private void EnterEatUI(IUIObject ui)
	{
		this.m_uiStoneBag.ClickEatBtn();
	}
	private void ShowStoneImg(int index, string iconName)
	{
		this.m_icons[index].Hide(false);
		this.m_icons[index].PlayAnim(iconName);
	}
	private void HideStoneImg(int index)
	{
		this.m_icons[index].Hide(true);
	}
	private void ShowLockIcon(int index)
	{
		this.m_lockIcons[index].Hide(false);
		this.m_lockIcons[index].controlIsEnabled = true;
		this.m_noIcons[index].Hide(true);
	}
	private void ShowNoIcon(int index)
	{
		this.m_lockIcons[index].Hide(true);
		this.m_lockIcons[index].controlIsEnabled = false;
		this.m_noIcons[index].Hide(false);
	}
	private void HideAllIcon(int index)
	{
		this.m_noIcons[index].Hide(true);
		this.m_lockIcons[index].Hide(true);
		this.m_lockIcons[index].controlIsEnabled = false;
	}
	public void ShowBackBtn()
	{
		this.m_btnBack.Hide(false);
		this.m_btnAuto.Hide(true);
		this.m_btnEat.Hide(true);
	}
	public void ShowEatBtn()
	{
		this.m_btnBack.Hide(true);
		this.m_btnAuto.Hide(false);
		this.m_btnEat.Hide(false);
	}
	public void EnableEatBtn(bool bEnable)
	{
		this.m_btnEat.controlIsEnabled = bEnable;
	}
	/// <summary>
	/// Returns the lowest open slot without a stone, or -1 when all are full. For example, with a
	/// total of 6 and slots 0-2 and 4 used, it returns 3.
	/// </summary>
	public int GetFreeSlot()
	{
		for (int i = 0; i < this.m_totalCount; i++)
		{
			if (!this.m_bags.ContainsKey(i))
			{
				return i;
			}
		}
		return -1;
	}
}
