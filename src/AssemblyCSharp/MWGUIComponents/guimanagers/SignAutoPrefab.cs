/*
 * Runs the batch sign panel for one equipment slot. The player can lock up to two of three
 * attribute rows, pay (free, crystals or rmb), receive ten candidate rolls, pick one row and send
 * it back to be accepted. Awake binds the child controls and subscribes to two events:
 * "sign:autosign" delivers the equip index and the candidate dictionary that fills a 10x3 grid,
 * and "sign:info" refreshes the current attributes and hides the grid. The click and event
 * handlers share m_lockSlots, m_nowSaveIndex, m_equipIndex, m_signs and m_useRmb, and every server
 * send is guarded by the WAITTYPE_Sign server wait. m_equipSlot must be set before InitData,
 * because SetTitleMess reads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SignAutoPrefab : MWGUIPageMobile
{
	/// <summary>
	/// Match the 1 and 0 that Update and ClickEmptyBtn compare against m_signLocks entries.
	/// </summary>
	public const int LOCK = 1;
	public const int NO_LOCK = 0;
	/// <summary>
	/// Index into m_ppm.m_equipSlots. SetTitleMess and CheckSignGlod map it to an equip key, while
	/// SendAutoSign receives it unmapped.
	/// </summary>
	public int m_equipSlot;
	private UIButton m_saveBtn;
	private UIButton m_autoSignBtn;
	private Transform m_valueT;
	private Transform m_bg;
	private Transform m_bgs;
	private UIButton m_btnBack;
	private PlayerPropertyMain m_ppm;
	/// <summary>
	/// Set by SetMoneyText when crystals cannot cover the price but rmb can. SignAttr passes it to
	/// SendAutoSign.
	/// </summary>
	private bool m_useRmb;
	/// <summary>
	/// Taken from the first argument of "sign:autosign". SendAcceptSign sends it together with the
	/// chosen row.
	/// </summary>
	private int m_equipIndex;
	/// <summary>
	/// Candidate row 0-9 picked with the radio buttons.
	/// </summary>
	private int m_nowSaveIndex;
	private UIStateToggleBtn[] m_boxs = new UIStateToggleBtn[3];
	private SpriteText[] m_attrTexts = new SpriteText[3];
	private UIRadioBtn[] m_btns = new UIRadioBtn[10];
	/// <summary>
	/// Flat 10x3 grid where row r, column c sits at index r*3+c.
	/// </summary>
	private SpriteText[] m_autoAttrs = new SpriteText[30];
	private UIButton[] m_emptyBtns = new UIButton[3];
	/// <summary>
	/// Zero-based indices of locked boxes, at most two, oldest first so ClickBoxBtn can evict the
	/// first one.
	/// </summary>
	private List<int> m_lockSlots = new List<int>();
	/// <summary>
	/// Latest candidate rolls keyed by row. Each SignInfo carries a 1-based m_slot.
	/// </summary>
	private Dictionary<int, List<SignInfo>> m_signs;
	private string m_moneyText;
	private string m_mobilePayText;
	public Action m_backAction;
	private ISubscriber m_subAutoSign;
	private ISubscriber m_subSignInfo;
	protected override void Awake()
	{
		base.Awake();
		Transform transform = base.transform.Find("content");
		for (int i = 0; i < this.m_boxs.Length; i++)
		{
			this.m_boxs[i] = transform.Find("box" + i).GetComponent<UIStateToggleBtn>();
			this.m_boxs[i].SetValueChangedDelegate(new EZValueChangedDelegate(this.ClickBoxBtn));
			transform.Find("text" + i).GetComponent<SpriteText>().Text = GUIColors.C1 + "锁定";
		}
		for (int j = 0; j < this.m_attrTexts.Length; j++)
		{
			this.m_attrTexts[j] = transform.Find("attr" + j).GetComponent<SpriteText>();
		}
		this.m_valueT = transform.Find("values");
		this.m_bg = transform.Find("bgg");
		this.m_bg.Find("text").GetComponent<SpriteText>().Text = GUIColors.C1 + "批量附魔前，可锁定需要的属性";
		this.m_bgs = transform.Find("bgs");
		for (int k = 0; k < this.m_emptyBtns.Length; k++)
		{
			this.m_emptyBtns[k] = this.m_bgs.Find("b" + k).GetComponent<UIButton>();
			this.m_emptyBtns[k].SetValueChangedDelegate(new EZValueChangedDelegate(this.ClickEmptyBtn));
		}
		this.m_saveBtn = transform.Find("btn1").GetComponent<UIButton>();
		this.m_autoSignBtn = transform.Find("btn2").GetComponent<UIButton>();
		this.m_btnBack = transform.Find("btn3").GetComponent<UIButton>();
		for (int l = 0; l < 10; l++)
		{
			this.m_btns[l] = this.m_valueT.Find("btn" + l).GetComponent<UIRadioBtn>();
			this.m_btns[l].SetValueChangedDelegate(delegate(IUIObject ui)
			{
				// Strips the "btn" prefix from the button name, so "btn7" selects row 7.
				this.m_nowSaveIndex = int.Parse(ui.transform.name.Substring(3));
			});
		}
		int num = 0;
		for (int m = 0; m < 10; m++)
		{
			for (int n = 0; n < 3; n++)
			{
				// For example, m=2 and n=1 looks up child "text21" and stores it at index 7.
				this.m_autoAttrs[num] = this.m_valueT.Find(string.Concat(new object[]
				{
					"text",
					m,
					n
				})).GetComponent<SpriteText>();
				this.m_autoAttrs[num].Text = string.Empty;
				num++;
			}
		}
		// Cached property object that Update, the click handlers, SetTitleMess and CheckSignGlod
		// all read.
		this.m_ppm = Globals.Instance.PlayerManager.GetMainPlayer().m_Property.m_mainPro;
		this.m_subAutoSign = EventManager.Subscribe("sign:autosign");
		this.m_subAutoSign.Handler = delegate(object[] args)
		{
			this.m_equipIndex = (int)args[0];
			this.m_signs = (Dictionary<int, List<SignInfo>>)args[1];
			this.SetSignList(this.m_signs);
			this.SetMoneyText();
			// The candidate background is swapped in only while m_bgs sits at z -10000, which this
			// code treats as hidden.
			if (this.m_bgs.localPosition.z == -10000f)
			{
				this.ShowBgs(true);
			}
			// Resets the selection to the first candidate row.
			this.m_btns[0].Value = true;
		};
		this.m_subSignInfo = EventManager.Subscribe("sign:info");
		this.m_subSignInfo.Handler = delegate(object[] args)
		{
			this.SetTitleMess();
			// After the server reports sign info, the current attributes are redrawn and the grid
			// is hidden with save disabled until the next batch arrives.
			this.SetCanSave(false);
			this.ShowBgs(false);
		};
	}
	protected override void Start()
	{
		base.Start();
		this.m_btnBack.SetValueChangedDelegate(delegate(IUIObject ui)
		{
			this.m_backAction();
		});
		this.m_saveBtn.SetValueChangedDelegate(delegate(IUIObject ui)
		{
			// While a sign request is pending the click is dropped. Otherwise the wait is locked
			// before sending, so a second click lands in the branch above.
			if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Sign))
			{
				ErrorHint.AddNoDisplay();
			}
			else
			{
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Sign);
				Debug.Log(this.m_equipIndex + "####");
				NetSender.Instance.SendAcceptSign(this.m_equipIndex, this.m_nowSaveIndex);
			}
		});
		this.m_autoSignBtn.SetValueChangedDelegate(delegate(IUIObject ui)
		{
			// Converts zero-based box indices to 1-based slot numbers, matching SignInfo.m_slot;
			// for example, boxes {0,2} become {1,3}.
			List<int> slots = new List<int>();
			for (int i = 0; i < this.m_lockSlots.Count; i++)
			{
				slots.Add(this.m_lockSlots[i] + 1);
			}
			// If an unlocked current attribute has quality 4, the player must confirm before
			// rerolling. Otherwise payment opens directly.
			if (this.CheckSignGlod(slots))
			{
				MessageBoxMobile messageBoxMobile = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "本次附魔属性中有金色属性，确定刷新？", MessageBoxMobile.ButtonType.OKCancel, MessageBoxMobile.IconType.None, MessageBoxMobile.OptionType.None, null, null);
				messageBoxMobile.m_callback = delegate(MessageBoxMobile.ActionType type, bool bo)
				{
					if (type == MessageBoxMobile.ActionType.OK)
					{
						this.SignAttr(slots);
					}
				};
			}
			else
			{
				this.SignAttr(slots);
			}
		});
	}
	protected override void Update()
	{
		base.Update();
		// Mirrors m_ppm.m_signLocks onto the toggle boxes each frame: 1 becomes the "Disabled"
		// state and 0 becomes "Unnamed". Boxes whose StateNum already matches are left alone.
		if (this.m_ppm != null && this.m_boxs != null)
		{
			int[] signLocks = this.m_ppm.m_signLocks;
			for (int i = 0; i < signLocks.Length; i++)
			{
				if (signLocks[i] != this.m_boxs[i].StateNum)
				{
					if (signLocks[i] == 1)
					{
						this.m_boxs[i].SetToggleState("Disabled");
					}
					else if (signLocks[i] == 0)
					{
						this.m_boxs[i].SetToggleState("Unnamed");
					}
				}
			}
		}
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Unsubscribing stops the event handlers from touching this panel after it is destroyed.
		if (this.m_subAutoSign != null)
		{
			this.m_subAutoSign.Unsubscribe();
		}
		if (this.m_subSignInfo != null)
		{
			this.m_subSignInfo.Unsubscribe();
		}
	}
	/// <summary>
	/// Returns the panel to its state before any roll: hint background shown, first row selected,
	/// current attributes and price refreshed, grid hidden.
	/// </summary>
	public void InitData()
	{
		this.ShowBgs(false);
		this.m_btns[0].Value = true;
		this.SetTitleMess();
		this.SetMoneyText();
		this.SetCanSave(false);
	}
	/// <summary>
	/// Places each candidate at key*3+m_slot-1; for example, row 4, slot 2 goes to index 13. Cells
	/// without a candidate keep their previous text.
	/// </summary>
	private void SetSignList(Dictionary<int, List<SignInfo>> list)
	{
		this.SetCanSave(true);
		foreach (KeyValuePair<int, List<SignInfo>> current in list)
		{
			int key = current.Key;
			List<SignInfo> value = current.Value;
			foreach (SignInfo current2 in value)
			{
				SignData data = current2.m_data;
				int num = key * 3 + current2.m_slot - 1;
				this.m_autoAttrs[num].Text = MWGUIStringUtility.GetColorBySignQuality(data.m_quality) + MWGUIStringUtility.DES_OF_TYPE[(int)data.m_attrType] + " +" + current2.m_digit1;
			}
		}
	}
	/// <summary>
	/// Finds the candidate with slot lie+1 in row hang and writes its text, in colour C11, into
	/// column lie of all ten rows. This previews locking that value; for example, lie 1 fills
	/// indices 1, 4, …, 28.
	/// </summary>
	private void SetSimpleSignList(Dictionary<int, List<SignInfo>> list, int hang, int lie)
	{
		int slot = lie + 1;
		List<SignInfo> list2 = list[hang];
		SignInfo signInfo = list2.Find((SignInfo s) => s.m_slot == slot);
		for (int i = 0; i < this.m_autoAttrs.Length; i++)
		{
			if (i % 3 == lie)
			{
				this.m_autoAttrs[i].Text = GUIColors.C11 + MWGUIStringUtility.DES_OF_TYPE[(int)signInfo.m_data.m_attrType] + " +" + signInfo.m_digit1;
			}
		}
	}
	/// <summary>
	/// Showing moves the grid to z -0.3 and enables save. Hiding pushes it to z -10000 and disables
	/// save.
	/// </summary>
	private void SetCanSave(bool can)
	{
		if (can)
		{
			this.m_valueT.localPosition = new Vector3(0f, 0f, -0.3f);
			this.m_saveBtn.controlIsEnabled = true;
		}
		else
		{
			this.m_valueT.localPosition = new Vector3(0f, 0f, -10000f);
			this.m_saveBtn.controlIsEnabled = false;
		}
	}
	/// <summary>
	/// Maps m_equipSlot through m_equipSlots to an equip key and writes each current sign into
	/// m_attrTexts[m_slot-1]. Labels for slots the equip lacks are not cleared.
	/// </summary>
	private void SetTitleMess()
	{
		int[] equipSlots = this.m_ppm.m_equipSlots;
		int num = equipSlots[this.m_equipSlot];
		EquipInfo equipInfo = this.m_ppm.m_equips[num];
		Dictionary<int, Dictionary<int, SignInfo>> signs = this.m_ppm.m_signs;
		if (signs.ContainsKey(num))
		{
			Dictionary<int, SignInfo> dictionary = signs[num];
			foreach (KeyValuePair<int, SignInfo> current in dictionary)
			{
				SignInfo value = current.Value;
				SignData data = value.m_data;
				this.m_attrTexts[value.m_slot - 1].Text = MWGUIStringUtility.GetColorBySignQuality(data.m_quality) + MWGUIStringUtility.DES_OF_TYPE[(int)data.m_attrType] + " +" + value.m_digit1;
			}
		}
	}
	private void ClickEmptyBtn(IUIObject ui)
	{
		// Button names are "b"+k, so "b2" gives box index 2.
		int index = int.Parse(ui.name.Substring(1));
		int num = this.m_ppm.m_signLocks[index];
		// A locked box only asks to unlock, and on OK just resets its toggle state.
		if (num == 1)
		{
			MessageBoxMobile unlockBox = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "取消锁定，批量附魔将重置属性", MessageBoxMobile.ButtonType.OKCancel, MessageBoxMobile.IconType.None, MessageBoxMobile.OptionType.None, null, null);
			unlockBox.m_callback = delegate(MessageBoxMobile.ActionType action, bool option)
			{
				if (action == MessageBoxMobile.ActionType.OK)
				{
					this.m_boxs[index].SetToggleState("Unnamed");
				}
			};
		}
		else
		{
			MessageBoxMobile lockBox = Globals.Instance.GUIManagerMobile.ShowMessageBox(GUIColors.C1 + "锁定的同时保存已选择的属性", MessageBoxMobile.ButtonType.OKCancel, MessageBoxMobile.IconType.None, MessageBoxMobile.OptionType.None, null, null);
			// On OK the box is locked and the selected row is sent for acceptance. On Cancel the
			// full grid is redrawn from m_signs to undo the preview.
			lockBox.m_callback = delegate(MessageBoxMobile.ActionType action, bool option)
			{
				if (action == MessageBoxMobile.ActionType.OK)
				{
					if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Sign))
					{
						ErrorHint.AddNoDisplay();
					}
					else
					{
						Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Sign);
						this.m_boxs[index].SetToggleState("Disabled");
						NetSender.Instance.SendAcceptSign(this.m_equipIndex, this.m_nowSaveIndex);
					}
				}
				else if (action == MessageBoxMobile.ActionType.Cancel)
				{
					this.SetSignList(this.m_signs);
				}
			};
			// Runs as soon as the box opens, so the previewed column is visible while the player
			// decides.
			this.SetSimpleSignList(this.m_signs, this.m_nowSaveIndex, index);
		}
	}
	private void ClickBoxBtn(IUIObject ui)
	{
		UIStateToggleBtn uIStateToggleBtn = (UIStateToggleBtn)ui;
		// Toggle names are "box"+i, so Substring(3) yields i.
		int num = int.Parse(ui.name.Substring(3));
		if (uIStateToggleBtn.StateName.Equals("Disabled"))
		{
			// At most two locks are kept. With locks [0,1], locking box 2 gives [1,2] and resets
			// box 0.
			if (this.m_lockSlots.Count < 2)
			{
				this.m_lockSlots.Add(num);
			}
			else
			{
				int num2 = this.m_lockSlots[0];
				this.m_lockSlots.Remove(num2);
				this.m_lockSlots.Add(num);
				this.m_boxs[num2].SetToggleState("Unnamed");
			}
		}
		else
		{
			this.m_lockSlots.Remove(num);
		}
		// Writes the new state back into m_signLocks so Update does not revert the toggle. The
		// price is then recomputed because it depends on the lock count.
		this.m_ppm.m_signLocks[num] = uIStateToggleBtn.StateNum;
		this.SetMoneyText();
	}
	/// <summary>
	/// A free first roll, when the flag and VIP level allow it, skips all costs. Otherwise the
	/// lock-count price is discounted if a sign discount is active and paid from crystals, else
	/// rmb, else the button is disabled. m_moneyText shows the undiscounted price plus the discount
	/// label, while m_mobilePayText shows the discounted one. Example: price 100 discounted to 80,
	/// 50 crystals and 90 rmb takes the rmb branch, sets m_useRmb and shows 80.
	/// </summary>
	private void SetMoneyText()
	{
		int lvByRmb = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
		this.m_autoSignBtn.controlIsEnabled = true;
		if (Globals.PPM.m_autoSignIsFreeFirst && Globals.Instance.VIPUpgradeTable.CheckAutoSignFirstFree(lvByRmb))
		{
			this.m_moneyText = GUIColors.C1 + "本次附魔免费";
			this.m_mobilePayText = GUIColors.C1 + "本次附魔免费";
		}
		else
		{
			int crystal = this.m_ppm.m_crystal;
			int needCrystal = this.GetNeedCrystal();
			string text = string.Empty;
			int num = needCrystal;
			if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Sign))
			{
				DiscountInfo discountInfo = Globals.PPM.m_discounts[DiscountType.Sign];
				if (discountInfo.CheckIsDiscount())
				{
					text = string.Format("({0}折)", discountInfo.GetDiscountDes());
					num = discountInfo.GetValueOfDiscount(needCrystal);
				}
			}
			if (crystal >= num)
			{
				this.m_moneyText = string.Concat(new object[]
				{
					GUIColors.C1,
					"本次附魔将消耗",
					GUIColors.C6,
					needCrystal,
					"水晶币",
					GUIColors.C1,
					text
				});
				this.m_mobilePayText = GUIColors.C1 + "本次附魔将消耗" + GUIColors.C6 + num + "水晶币";
				this.m_useRmb = false;
			}
			else
			{
				int rmb = this.m_ppm.m_rmb;
				if (rmb >= num)
				{
					this.m_useRmb = true;
					this.m_moneyText = string.Concat(new object[]
					{
						GUIColors.C1,
						"本次附魔将消耗",
						GUIColors.C2,
						needCrystal,
						"金币",
						GUIColors.C1,
						text
					});
					this.m_mobilePayText = GUIColors.C1 + "本次附魔将消耗" + GUIColors.C3 + num + "金币";
				}
				else
				{
					this.m_moneyText = GUIColors.C9 + "金币不足";
					this.m_mobilePayText = this.m_moneyText;
					this.m_autoSignBtn.controlIsEnabled = false;
				}
			}
		}
	}
	/// <summary>
	/// Chooses the table price by how many slots are locked. Any count other than 0, 1 or 2 yields
	/// 0.
	/// </summary>
	private int GetNeedCrystal()
	{
		int result = 0;
		int count = this.m_lockSlots.Count;
		PayTable payTable = Globals.Instance.PayTable;
		switch (count)
		{
		case 0:
			result = payTable.GetAutoSignNoLock();
			break;
		case 1:
			result = payTable.GetAutoSignLockOne();
			break;
		case 2:
			result = payTable.GetAutoSignLockTow();
			break;
		}
		return result;
	}
	/// <summary>
	/// Swaps between the hint background m_bg and the candidate background m_bgs.
	/// </summary>
	private void ShowBgs(bool show)
	{
		if (show)
		{
			MWGUITools.ShowGameObject(this.m_bgs.gameObject, -0.1f);
			MWGUITools.HideGameObject(this.m_bg.gameObject);
		}
		else
		{
			MWGUITools.ShowGameObject(this.m_bg.gameObject, -0.1f);
			MWGUITools.HideGameObject(this.m_bgs.gameObject);
		}
	}
	/// <summary>
	/// Returns true if any of slots 1-3 not in lockSlots holds a current sign of quality 4. For
	/// example, lockSlots {1} with slot 3 at quality 4 returns true. It returns false when the
	/// equip has no signs.
	/// </summary>
	private bool CheckSignGlod(List<int> lockSlots)
	{
		int[] equipSlots = this.m_ppm.m_equipSlots;
		int num = equipSlots[this.m_equipSlot];
		if (Globals.PPM.m_signs.ContainsKey(num))
		{
			Dictionary<int, SignInfo> dictionary = Globals.PPM.m_signs[num];
			for (int i = 0; i < 3; i++)
			{
				int index = lockSlots.FindIndex((int slot) => slot == i + 1);
				Debug.LogWarning("index: " + index);
				if (index == -1)
				{
					int slot = i + 1;
					if (dictionary.ContainsKey(slot))
					{
						SignInfo signInfo = dictionary[slot];
						Debug.LogWarning("si.qu: " + signInfo.m_data.m_quality);
						if (signInfo.m_data.m_quality == 4)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// The prefix text only notes an active discount. The confirmed action reads m_useRmb and the
	/// 1-based slots at confirm time and sends them with m_equipSlot.
	/// </summary>
	private void SignAttr(List<int> slots)
	{
		string text = string.Empty;
		int lvByRmb = Globals.Instance.VIPUpgradeTable.GetLvByRmb(Globals.PPM.m_vipRmb);
		if (Globals.PPM.m_autoSignIsFreeFirst && Globals.Instance.VIPUpgradeTable.CheckAutoSignFirstFree(lvByRmb))
		{
			text = string.Empty;
		}
		else if (Globals.PPM.m_discounts.ContainsKey(DiscountType.Sign))
		{
			DiscountInfo discountInfo = Globals.PPM.m_discounts[DiscountType.Sign];
			if (discountInfo.CheckIsDiscount())
			{
				text = GUIColors.C1 + "现在为折扣时间，";
			}
		}
		Action value = delegate
		{
			if (Globals.SW.IsLocking(ServerWait.WaitType.WAITTYPE_Sign))
			{
				ErrorHint.AddNetworkDelay();
			}
			else
			{
				Globals.SW.LockWait(ServerWait.WaitType.WAITTYPE_Sign);
				NetSender.Instance.SendAutoSign(this.m_equipSlot, slots.ToArray(), this.m_useRmb);
			}
		};
		Globals.Instance.GUIManagerMobile.ShowPayBox(text + this.m_mobilePayText, 30018, value);
	}
}
