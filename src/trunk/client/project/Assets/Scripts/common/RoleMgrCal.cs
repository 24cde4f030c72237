/*
 * Computes a character's final combat stats and holds a reflection-based dumper that prints object
 * graphs as indented text. calAllAttr stores the caller's equipment, talents, stones, foster
 * values, drugs, signs, stars and title, loads the character's config, then collects every bonus
 * into extAttrs, a map from attribute id to the list of contributions. The first-level stats
 * (STR/INT/DEX/HP) are computed next, then attack and defense, which read the STR and INT totals,
 * then the battle stats, which read the DEX total, then speed and blood. SetProperty then copies
 * the getters' results into m_sdd. calEquip and calSuit reuse the same extAttrs to preview one
 * item's or one suit's bonuses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Reflection;

namespace ProjectM{
	/// <summary>
	/// Prints scalars and strings on one line, collections item by item, and other objects as a row
	/// of name=value pairs. Non-null reference members are expanded below that row, one level
	/// deeper, until level reaches depth.
	/// </summary>
	public class ObjectDumper
	{
		private System.IO.TextWriter writer;
		
		/// <summary>
		/// Column of the current output line, counted only through Write so WriteTab can align;
		/// WriteIndent writes straight to writer, so indentation is not counted, and WriteLine
		/// resets it.
		/// </summary>
		private int pos;
		
		/// <summary>
		/// Current nesting level; expansion of nested members and nested collections stops once it
		/// equals depth.
		/// </summary>
		private int level;
		
		private int depth;
		
		
		
		private ObjectDumper(int depth)
		{
			this.depth = depth;
		}
		
		public static void Write(object element)
		{
			// With depth 0 only the top-level object's own members are printed, and
			// reference-typed members appear as "..." or "{ }" without being expanded.
			ObjectDumper.Write(element, 0);
		}
		
		public static void Write(object element, int depth)
		{
			ObjectDumper.Write(element, depth, System.Console.Out);
		}
		
		public static void Write(object element, int depth, System.IO.TextWriter log)
		{
			// A fresh instance per call makes pos and level start at zero for every dump.
			new ObjectDumper(depth)
			{
				writer = log
			}.WriteObject(null, element);
		}
		
		private void Write(string s)
		{
			// A null string writes nothing and leaves pos unchanged.
			if (s != null)
			{
				this.writer.Write(s);
				this.pos += s.Length;
			}
		}
		
		private void WriteIndent()
		{
			for (int i = 0; i < this.level; i++)
			{
				this.writer.Write("  ");
			}
		}
		
		private void WriteLine()
		{
			this.writer.WriteLine();
			this.pos = 0;
		}
		
		/// <summary>
		/// Writes two spaces, then pads to the next multiple of 8: at pos 5 it reaches 7 and pads
		/// to 8; at pos 8 it reaches 10 and pads to 16.
		/// </summary>
		private void WriteTab()
		{
			this.Write("  ");
			while (this.pos % 8 != 0)
			{
				this.Write(" ");
			}
		}
		
		private void WriteObject(string prefix, object element)
		{
			// Strings are tested here because string is also IEnumerable and would otherwise be
			// printed char by char.
			if (element == null || element is ValueType || element is string)
			{
				this.WriteIndent();
				this.Write(prefix);
				this.WriteValue(element);
				this.WriteLine();
			}
			else
			{
				System.Collections.IEnumerable enumerableElement = element as System.Collections.IEnumerable;
				if (enumerableElement != null)
				{
					foreach (object item in enumerableElement)
					{
						// A nested collection gets a "..." line and is expanded one level deeper
						// only while level < depth; scalar items are printed at the current level
						// with the same prefix.
						if (item is System.Collections.IEnumerable && !(item is string))
						{
							this.WriteIndent();
							this.Write(prefix);
							this.Write("...");
							this.WriteLine();
							if (this.level < this.depth)
							{
								this.level++;
								this.WriteObject(prefix, item);
								this.level--;
							}
						}
						else
						{
							this.WriteObject(prefix, item);
						}
					}
				}
				else
				{
					// GetMembers also returns methods, events and constructors; the loops below
					// keep only fields and properties.
					MemberInfo[] members = element.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance);
					this.WriteIndent();
					this.Write(prefix);
					bool propWritten = false;
					foreach (MemberInfo m in members)
					{
						FieldInfo f = m as FieldInfo;
						PropertyInfo p = m as PropertyInfo;
						if (f != null || p != null)
						{
							// The first member is written without a separator; every later one is
							// preceded by a tab stop.
							if (propWritten)
							{
								this.WriteTab();
							}
							else
							{
								propWritten = true;
							}
							this.Write(m.Name);
							this.Write("=");
							Type t = f != null ? f.FieldType : p.PropertyType;
							// The declared member type decides the form: value types and strings
							// print their value, other collections print "...", and any other
							// reference type prints "{ }".
							if (t.IsValueType || t == typeof(string))
							{
								this.WriteValue(f != null ? f.GetValue(element) : p.GetValue(element, null));
							}
							else
							{
								if (typeof(System.Collections.IEnumerable).IsAssignableFrom(t))
								{
									this.Write("...");
								}
								else
								{
									this.Write("{ }");
								}
							}
						}
					}
					if (propWritten)
					{
						this.WriteLine();
					}
					// Second pass: each non-null, reference-typed member is written on its own
					// lines with a "Name: " prefix, one level deeper.
					if (this.level < this.depth)
					{
						foreach (MemberInfo m2 in members)
						{
							FieldInfo f2 = m2 as FieldInfo;
							PropertyInfo p2 = m2 as PropertyInfo;
							if (f2 != null || p2 != null)
							{
								Type t2 = f2 != null ? f2.FieldType : p2.PropertyType;
								if (!t2.IsValueType && t2 != typeof(string))
								{
									object value = f2 != null ? f2.GetValue(element) : p2.GetValue(element, null);
									if (value != null)
									{
										this.level++;
										this.WriteObject(m2.Name + ": ", value);
										this.level--;
									}
								}
							}
						}
					}
				}
			}
		}
		
		private void WriteValue(object o)
		{
			if (o == null)
			{
				this.Write("null");
			}
			else
			{
				// DateTime is checked first because it is also a ValueType; it prints as a short
				// date in the current culture.
				if (o is DateTime)
				{
					this.Write(((DateTime)o).ToShortDateString());
				}
				else
				{
					if (o is ValueType || o is string)
					{
						this.Write(o.ToString());
					}
					else
					{
						if (o is System.Collections.IEnumerable)
						{
							this.Write("...");
						}
						else
						{
							this.Write("{ }");
						}
					}
				}
			}
		}
	}
}

/// <summary>
/// One bonus contribution: an attribute id, matched against the ServerBaseCal constants or a table
/// value, and its amount.
/// </summary>
public struct ServerExtData
{
	public int extType;
	public float value;
	
	public ServerExtData(int t, float v)
	{
		extType = t;
		value = v;
	}
}

/// <summary>
/// Per-player STR/DEX/INT values, which fosterMgr_getAttrChange adds as bonuses when positive.
/// </summary>
public struct ServerPlayerFosterValue
{
	public int attrDex;
	public int attrInt;
	public int attrStr;
	
	public void SetValue(int aDex, int aInt, int aStr)
	{
		attrDex = aDex;
		attrInt = aInt;
		attrStr = aStr;
	}
}

public struct ServerPerFosterValue
{
	public int attrCRI;
	public int attrHIT;
	public int attrMATK;
	public int attrPATK;
	public int attrPEN;
	public int attrSpeed;
	
	public void SetValue(int aCRI, int aHIT, int aMATK, int aPATK, int aPEN, int aSpeed)
	{
		attrCRI = aCRI;
		attrHIT = aHIT;
		attrMATK = aMATK;
		attrPATK = aPATK;
		attrPEN = aPEN;
		attrSpeed = aSpeed;
	}
}

/// <summary>
/// Holds each stat as base, extra, buff, debuff and percent parts; the get methods combine them,
/// and SetProperty writes the results into m_sdd.
/// </summary>
public class ServerBaseCal
{
	/// <summary>
	/// Attribute ids used as extAttrs keys. EXTATTR_* entries are flat additions; PERATTR_* entries
	/// are fractions applied as (1 + x); EXTATTR_LV_* entries are passed to the level fix table.
	/// </summary>
	public const int EXTATTR_NONE = -1;
	public const int EXTATTR_STR = 0;
	public const int EXTATTR_DEX = 1;
	public const int EXTATTR_INT = 2;
	public const int EXTATTR_HP = 3;
	public const int EXTATTR_PATK = 4;
	public const int EXTATTR_MATK = 5;
	public const int EXTATTR_PDEF = 6;
	public const int EXTATTR_MDEF = 7;
	public const int EXTATTR_HIT = 8;
	public const int EXTATTR_CRI = 9;
	public const int EXTATTR_PAR = 10;
	public const int EXTATTR_DOD = 11;
	public const int EXTATTR_RES = 12;
	public const int EXTATTR_PEN = 13;
	public const int EXTATTR_CRIX = 14;
	public const int EXTATTR_PARX = 15;
	public const int EXTATTR_SPEED = 16;
	public const int EXTATTR_CATK = 17;
	public const int EXTATTR_DAMREVISE = 18;
	public const int EXTATTR_DAMANTI = 19;
	public const int PERATTR_STR = 20;
	public const int PERATTR_DEX = 21;
	public const int PERATTR_INT = 22;
	public const int PERATTR_HP = 23;
	public const int PERATTR_PATK = 24;
	public const int PERATTR_MATK = 25;
	public const int PERATTR_PDEF = 26;
	public const int PERATTR_MDEF = 27;
	public const int EXTATTR_BLOOD = 32;
	public const int PETATTR_PATKT = 40;
	public const int PETATTR_MATKT = 41;
	public const int PETATTR_HITT = 42;
	public const int PETATTR_CRIT = 43;
	public const int PETATTR_PENT = 44;
	public const int PETATTR_SPEED = 45;
	public const int EXTATTR_LV_HIT = 50;
	public const int EXTATTR_LV_CRI = 51;
	public const int EXTATTR_LV_PAR = 52;
	public const int EXTATTR_LV_DOD = 53;
	public const int EXTATTR_LV_RES = 54;
	public const int EXTATTR_LV_PEN = 55;
	public const int BUFF_HEAL = 997;
	public const int BUFF_DAM = 998;
	public const int TOTAL_SPEED = 999;
	
	public float base_PATK;
	public float extra_PATK;
	public float buff_PATK;
	public float debuff_PATK;
	public float percent_PATK;
	public float base_MATK;
	public float extra_MATK;
	public float buff_MATK;
	public float debuff_MATK;
	public float percent_MATK;
	public float base_PDEF;
	public float extra_PDEF;
	public float buff_PDEF;
	public float debuff_PDEF;
	public float percent_PDEF;
	public float base_MDEF;
	public float extra_MDEF;
	public float buff_MDEF;
	public float debuff_MDEF;
	public float percent_MDEF;
	public float extra_BLOOD;
	public float extra_CATK;
	public float extra_RDMG;
	public float norAttack;
	public float extra_Speed;
	public float buff_Speed;
	public float debuff_Speed;
	public float base_HIT;
	public float extra_HIT;
	public float buff_HIT;
	public float debuff_HIT;
	public float base_CRI;
	public float extra_CRI;
	public float buff_CRI;
	public float debuff_CRI;
	public float base_DOD;
	public float extra_DOD;
	public float buff_DOD;
	public float debuff_DOD;
	public float base_PAR;
	public float extra_PAR;
	public float buff_PAR;
	public float debuff_PAR;
	public float base_RES;
	public float extra_RES;
	public float buff_RES;
	public float debuff_RES;
	public float base_PEN;
	public float extra_PEN;
	public float buff_PEN;
	public float debuff_PEN;
	
	public float extra_CRIX;
	public float extra_PARX;
	public float buff_DAM;
	public float debuff_DAM;
	public float buff_HEAL;
	public float debuff_HEAL;
	public ServerDetailData m_sdd = new ServerDetailData();
	/// <summary>
	/// Every contribution for an attribute id is kept as its own entry and summed on read; it must
	/// be cleared before each fresh calculation.
	/// </summary>
	public Dictionary<int, List<float>> extAttrs = new Dictionary<int, List<float>>();
	/// <summary>
	/// Defaults that remain until parseData and calHP overwrite them.
	/// </summary>
	public float max_HP = 100f;
	public float lv = 1.0f;
	public float base_Speed = 1.0f;
	public float base_CRIX = 2.0f;
	public float base_PARX = 0.5f;
	
	/// <summary>
	/// Rows are indexed by equipment type; the two columns are the attribute ids that an item's
	/// base1 and base2 values feed. For example, type 0 gives PATK and MATK. NONE means the slot is
	/// ignored.
	/// </summary>
	public readonly int[,] EXTEQUIP_ATTRS = new int[,]
	{
		{ EXTATTR_PATK, EXTATTR_MATK },
		{ EXTATTR_CATK, EXTATTR_NONE },
		{ EXTATTR_PDEF, EXTATTR_MDEF },
		{ EXTATTR_PDEF, EXTATTR_NONE },
		{ EXTATTR_MDEF, EXTATTR_NONE },
		{ EXTATTR_HP, EXTATTR_NONE }
	};

	////////////////////////////////////////
	public ServerBaseCal()
	{
	}
	
	/// <summary>
	/// Attack and defense values are truncated to int, while hit, crit and the other stats are
	/// copied as floats.
	/// </summary>
	public void SetProperty()
	{
		m_sdd.WuLiGongJi = (int)getPATK();
		m_sdd.WuLiFangYu = (int)getPDEF();
		m_sdd.MoFaGongJi = (int)getMATK();
		m_sdd.MoFangFangYu = (int)getMDEF();
		m_sdd.TongYongGongJi = (int)getCATK();
		m_sdd.MingZhong = getHIT();
		m_sdd.ShanBi = getDOD();
		m_sdd.BaoJi = getCRI();
		m_sdd.GeDang = getPAR();
		m_sdd.RenXing = getRES();
		m_sdd.PoJi = getPEN();
		m_sdd.BaoJiLv = getCRIX();
		m_sdd.GeDangLv = getPARX();
		m_sdd.maxHealth = max_HP;
		m_sdd.GongSu = getAttackSpeed();
	}
	
	/// <summary>
	/// Sums all contributions for the id; an id with no entry yields 0.
	/// </summary>
	public float getExtAttrValue(int extType)
	{
		float extValue = 0;
		if (extAttrs.ContainsKey(extType) == true)
		{
			List<float> extsl = extAttrs[extType];
			foreach (float v in extsl)
			{
				extValue += v;
			}
		}
		
		return extValue;
	}
	
	/// <summary>
	/// Appends each value to its id's list, creating the list on first use; duplicate ids
	/// accumulate rather than replace.
	/// </summary>
	public void extendExtAttr(List<ServerExtData> seds)
	{
		foreach (ServerExtData sed in seds)
		{
			int extType = (int)sed.extType;
			float v = sed.value;
			if (extAttrs.ContainsKey(extType) == true)
			{
				extAttrs[extType].Add(v);
			}
			else
			{
				List<float> extsl = new List<float>();
				extsl.Add(v);
				extAttrs.Add(extType, extsl);
			}
		}
	}
	
	public float getPATK()
	{
		// Flat parts first, then the percentage: base 100, extra 50, buff 10, debuff 20 gives 140,
		// and percent 0.1 gives 154.
		float tempValue = base_PATK + extra_PATK + buff_PATK - debuff_PATK;
		tempValue *= 1 + percent_PATK;
		return tempValue;
	}
	
	public float getMATK()
	{
		float tempValue = base_MATK + extra_MATK + buff_MATK - debuff_MATK;
		tempValue *= 1 + percent_MATK;
		return tempValue;
	}
	
	public float getCATK()
	{
		return extra_CATK;
	}
	
	public float getPDEF()
	{
		float tempValue = base_PDEF + extra_PDEF + buff_PDEF - debuff_PDEF;
		tempValue *= 1 + percent_PDEF;
		return tempValue;
	}
	
	public float getMDEF()
	{
		float tempValue = base_MDEF + extra_MDEF + buff_MDEF - debuff_MDEF;
		tempValue *= 1 + percent_MDEF;
		return tempValue;
	}
	
	public float getCRIX()
	{
		// Crit and parry multipliers add flat bonuses with no percent or buff terms.
		return base_CRIX + extra_CRIX;
	}
	
	public float getPARX()
	{
		return base_PARX + extra_PARX;
	}
	
	public float getHIT()
	{
		return base_HIT + extra_HIT + buff_HIT - debuff_HIT;
	}
	
	public float getCRI()
	{
		return base_CRI + extra_CRI + buff_CRI - debuff_CRI;
	}
	
	public float getDOD()
	{
		return base_DOD + extra_DOD + buff_DOD - debuff_DOD;
	}
	
	public float getPAR()
	{
		return base_PAR + extra_PAR + buff_PAR - debuff_PAR;
	}
	
	public float getRES()
	{
		return base_RES + extra_RES + buff_RES - debuff_RES;
	}
	
	public float getPEN()
	{
		return base_PEN + extra_PEN + buff_PEN - debuff_PEN;
	}
	
	public float getAttackSpeed()
	{
		// Each factor is multiplicative: base 1, extra 0.2, buff 0.1 and debuff 0.5 give 1 × 1.2 ×
		// 1.1 × 0.5 = 0.66.
		return base_Speed * (1 + extra_Speed) * (1 + buff_Speed) * (1 - debuff_Speed);
	}
}

/// <summary>
/// Fills the ServerBaseCal parts for a player character from config tables and the passed-in
/// progress data.
/// </summary>
public class ServerCharCal : ServerBaseCal
{
	public CharacterData m_cd;
	public List<EquipInfo> m_einfos;
	public Dictionary<int, TalentInfo> m_talentInfos;
	public List<StoneInfo> m_stoneInfos;
	public ServerPlayerFosterValue m_playerFoster;
	public Dictionary<int, int[]> m_drugs;
	public List<SignInfo> m_signs;
	public Dictionary<int, StarItemInfo> m_stars;
	private int m_titleID;
	
	public float base_STR;
	public float base_DEX;
	public float base_INT;
	public float base_HP;
	
	public float extra_STR;
	public float extra_DEX;
	public float extra_INT;
	public float extra_HP;
	
	public float percent_STR;
	public float percent_DEX;
	public float percent_INT;
	public float percent_HP;
	
	public float buff_STR;
	public float debuff_STR;
	public float buff_DEX;
	public float debuff_DEX;
	public float buff_INT;
	public float debuff_INT;
	public float buff_HP;
	public float debuff_HP;
	
	/// <summary>
	/// Results of calFirstAttr; calSecondAttr and calBattleAttr read them, so they must be computed
	/// first.
	/// </summary>
	public float total_STR;
	public float total_DEX;
	public float total_INT;

	/// <summary>
	/// Per-character coefficients from config. C1–C4 scale STR or INT into attack and defense, and
	/// C5–C8 scale DEX into hit, dodge, crit and parry. X1–X8 are added to the level term in each
	/// formula.
	/// </summary>
	public float C1;
	public float C2;
	public float C3;
	public float C4;
	public float C5;
	public float C6;
	public float C7;
	public float C8;
	public int X1;
	public int X2;
	public int X3;
	public int X4;
	public int X5;
	public int X6;
	public int X7;
	public int X8;
	
	/// <summary>
	/// Linear coefficients for the damage bonus: extra_RDMG = CP1 × lv + CP2.
	/// </summary>
	public float CP1;
	public float CP2;
	
	////////////////////////////////////////
	public ServerCharCal()
	{
	}
	
	/// <summary>
	/// Hides the base method rather than overriding it, so a call through a ServerBaseCal reference
	/// skips the STR/DEX/INT copy.
	/// </summary>
	public void SetProperty()
	{
		base.SetProperty();
		m_sdd.LiLiang = (int)total_STR;
		m_sdd.MinJie = (int)total_DEX;
		m_sdd.ZhiLi = (int)total_INT;
	}
	
	/// <summary>
	/// Needs m_cd to be set, and overwrites the defaults for speed and the crit and parry
	/// multipliers.
	/// </summary>
	public void parseData()
	{
		ixtador.CharacterConfig cg = m_cd.GetConfig();
		base_PATK = cg.ATK.ToFloat();
		base_PDEF = cg.DEF.ToFloat();
		base_MATK = cg.MATK.ToFloat();
		base_MDEF = cg.MDEF.ToFloat();
		base_HIT = cg.hit.ToFloat();
		base_CRI = cg.cri.ToFloat();
		base_PAR = cg.par.ToFloat();
		base_DOD = cg.dod.ToFloat();
		base_RES = cg.res.ToFloat();
		base_PEN = cg.pen.ToFloat();
		base_CRIX = cg.criPer.ToFloat();
		base_PARX = cg.parPer.ToFloat();
		base_Speed = cg.baseSpd.ToFloat();
		
		base_STR = cg.strBase;
		base_DEX = cg.dexBase;
		base_INT = cg.intBase;
		base_HP = cg.HP;

		C1 = cg.c1.ToFloat();
		C2 = cg.c2.ToFloat();
		C3 = cg.c3.ToFloat();
		C4 = cg.c4.ToFloat();
		C5 = cg.c5.ToFloat();
		C6 = cg.c6.ToFloat();
		C7 = cg.c7.ToFloat();
		C8 = cg.c8.ToFloat();

		X1 = cg.x1;
		X2 = cg.x2;
		X3 = cg.x3;
		X4 = cg.x4;
		X5 = cg.x5;
		X6 = cg.x6;
		X7 = cg.x7;
		X8 = cg.x8;
		
		CP1 = cg.cp1.ToFloat();
		CP2 = cg.cp2.ToFloat();
	}
	
	public ServerDetailData calAllAttr(int jobID, int level,
	                                   List<EquipInfo> einfos, Dictionary<int, TalentInfo> talentInfos,
	                                   List<StoneInfo> stoneInfos, ServerPlayerFosterValue playerFoster,
	                                   Dictionary<int, int[]> drugs, List<SignInfo> signs,
	                                   Dictionary<int, StarItemInfo> stars, int titleID)
	{
		m_einfos = einfos;
		m_talentInfos = talentInfos;
		m_stoneInfos = stoneInfos;
		m_playerFoster = playerFoster;
		m_drugs = drugs;
		m_signs = signs;
		m_stars = stars;
		m_titleID = titleID;
		
		lv = level;
		
		// If no character is found, m_sdd is returned unchanged, holding whatever an earlier call
		// left in it; the inputs above are still stored.
		m_cd = Globals.Instance.CharacterTable.GetCharacter(jobID);
		if (m_cd == null)
		{
			return m_sdd;
		}
	
		//parse base data
		parseData();
		
		// Must run first, because every later step reads bonuses from extAttrs.
		calExtAttrs();
		
		calFirstAttr();
		
		calSecondAttr();
		
		calBattleAttr();
		
		calOtherAttr();
		
		SetProperty();
		
		return m_sdd;
	}

	/// <summary>
	/// Previews one item's own bonuses at the given level, with suit bonuses off. It replaces
	/// m_einfos, and the returned dictionary is the shared extAttrs, which the next calculation
	/// clears.
	/// </summary>
	public Dictionary<int, List<float>> calEquip(int equipID, int level)
	{
		EquipInfo ei = new EquipInfo(equipID, level);
		m_einfos = new List<EquipInfo>();
		m_einfos.Add(ei);

		extAttrs.Clear();
		equipMgr_getAttrChange(false, true);

		return extAttrs;
	}

	/// <summary>
	/// Returns the bonuses of this item's suit for num pieces, also in the shared extAttrs.
	/// </summary>
	public Dictionary<int, List<float>> calSuit(int equipID, int num)
	{
		EquipInfo ei = new EquipInfo(equipID, 1);
		
		extAttrs.Clear();
		extendExtAttr(Globals.Instance.SuitTable.GetSuit(ei.m_data.m_suitID).GetAttrsBySpeNum(num));

		return extAttrs;
	}
	
	private void calExtAttrs()
	{
		// Each source below only appends, so clearing here keeps bonuses from a previous call from
		// being counted twice.
		extAttrs.Clear();
		
		equipMgr_getAttrChange();
		
		stoneMgr_getAttrChange();
		
		signMgr_getAttrChange();
		
		talentMgr_getAttrChange();
		
		fosterMgr_getAttrChange();
		
		drugMgr_getAttrChange();
		
		starMgr_getAttrChange();
		
		titleMgr_getAttrChange();
	}
	
	//////////////////////////////////////////////////
	private void equipMgr_getAttrChange(bool bSuit = true, bool bEquip = true)
	{
		Dictionary<int, int> suitNums = new Dictionary<int, int>();
		List<ServerExtData> seds = new List<ServerExtData>();
		
		foreach (EquipInfo ei in m_einfos)
		{
			ixtador.EquipConfig ec = ei.m_data.m_table;
			float att1 = 0, att2 = 0;
			// The equipment type is used directly as the row index of EXTEQUIP_ATTRS.
			int attType1 = EXTEQUIP_ATTRS[(int)ei.m_data.m_type, 0];
			int attType2 = EXTEQUIP_ATTRS[(int)ei.m_data.m_type, 1];
			
			// Ten-level tier: levels 1–10 give 0, 11–20 give 1, and level 25 gives 2.
			int times = (ei.m_level - 1) / 10;
			
			if (SD.checkFloatValid(ec.base1.ToFloat()))
			{
				// Example: base1 2, k1 1.5, b1 0, level 25 and lb1 1 give 2 × 1.5 × 25 × (1 + 2) =
				// 225.
				att1 = ec.base1.ToFloat() * ec.k1.ToFloat() * (ec.b1.ToFloat() + ei.m_level) * (ec.lb1.ToFloat() + times);
			}
			
			if (SD.checkFloatValid(ec.base2.ToFloat()))
			{
				att2 = ec.base2.ToFloat() * ec.k2.ToFloat() * (ec.b2.ToFloat() + ei.m_level) * (ec.lb2.ToFloat() + times);
			}
			
			// Results of zero or below, and slots mapped to NONE, add nothing.
			if (att1 > 0 && attType1 != EXTATTR_NONE)
			{
				seds.Add(new ServerExtData(attType1, att1));
			}
			if (att2 > 0 && attType2 != EXTATTR_NONE)
			{
				seds.Add(new ServerExtData(attType2, att2));
			}
			
			// Counts equipped pieces per suit id for the suit bonus below.
			int suitType = ei.m_data.m_suitID;
			if (suitNums.ContainsKey(ei.m_data.m_suitID))
			{
				++suitNums[suitType];
			}
			else 
			{
				suitNums.Add(suitType, 1);
			}
		}
		
		if (bEquip)
		{
			extendExtAttr(seds);
		}
		
		//套装属性
		if (bSuit)
		{
			foreach (int suitType in suitNums.Keys)
			{
				// A suit grants bonuses only from two pieces up; the piece count picks the tier.
				if (suitNums[suitType] >= 2)
				{
					extendExtAttr(Globals.Instance.SuitTable.GetSuit(suitType).GetAttrsByNum(suitNums[suitType]));
				}
			}
		}
	}
	
	private void stoneMgr_getAttrChange()
	{
		List<ServerExtData> seds = new List<ServerExtData>();
		foreach (StoneInfo si in m_stoneInfos)
		{
			seds.AddRange(si.GetAttrs());
		}
		
		extendExtAttr(seds);
	}
	
	private void signMgr_getAttrChange()
	{
		List<ServerExtData> seds = new List<ServerExtData>();
		foreach (SignInfo si in m_signs)
		{
			seds.AddRange(si.GetAttrs());
		}
		
		extendExtAttr(seds);
	}
	
	private void talentMgr_getAttrChange()
	{
		List<ServerExtData> seds = new List<ServerExtData>();
		foreach (TalentInfo ti in m_talentInfos.Values)
		{
			seds.AddRange(ti.GetAttrs());
		}
		
		extendExtAttr(seds);
	}
	
	private void fosterMgr_getAttrChange()
	{
		List<ServerExtData> seds = new List<ServerExtData>();
		// Zero or negative foster values are skipped.
		if (m_playerFoster.attrStr > 0)
		{
			seds.Add(new ServerExtData(EXTATTR_STR, m_playerFoster.attrStr));
		}
		if (m_playerFoster.attrDex > 0)
		{
			seds.Add(new ServerExtData(EXTATTR_DEX, m_playerFoster.attrDex));
		}
		if (m_playerFoster.attrInt > 0)
		{
			seds.Add(new ServerExtData(EXTATTR_INT, m_playerFoster.attrInt));
		}
		
		extendExtAttr(seds);
	}
	
	private void drugMgr_getAttrChange()
	{
		List<ServerExtData> seds = new List<ServerExtData>();
		
		// The drug type is used as the attribute id of the resulting bonus.
		foreach (int drugType in m_drugs.Keys)
		{
			int[] values = m_drugs[drugType];
		
			int attr = 0;
			// values[i] holds the count used at drug level i + 1. Each extra dose gives
			// dd.m_disValue less than the previous one, and the result is floored at 0. For
			// m_value 10, disValue 2 and count 4: 40 − 6 × 2 = 28.
			for (int i = 0; i < 6; i++)
			{
				int level = i + 1;
				int count = values[i];
				if (count > 0)
				{
					DrugData dd = Globals.Instance.DrugTable.GetData(drugType, level);
					attr += Mathf.Max(dd.m_value * count - count * (count-1) / 2 * dd.m_disValue, 0);
				}
			}
			if (attr > 0)
			{
				seds.Add(new ServerExtData(drugType, attr));
			}
		}
		
		extendExtAttr(seds);
	}
	
	private void starMgr_getAttrChange()
	{
		List<ServerExtData> seds = new List<ServerExtData>();
		foreach (StarItemInfo sii in m_stars.Values)
		{
			foreach (int gid in sii.m_typeValue.Keys)
			{
				// Missing groups and groups marked as pet are skipped.
				StarGroupData sgd = Globals.Instance.StarGroupTable.GetData(gid);
				if (sgd == null || sgd.m_isPet)
					continue;
				
				float value = sii.m_typeValue[gid];
				
				seds.Add(new ServerExtData((int)sgd.m_attrType, value));
			}
			// An unlocked gold star adds its three fixed attribute bonuses.
			if (sii.m_unlockGold)
			{
				seds.Add(new ServerExtData((int)sii.m_data.m_attrType1, sii.m_data.m_value1));
				seds.Add(new ServerExtData((int)sii.m_data.m_attrType2, sii.m_data.m_value2));
				seds.Add(new ServerExtData((int)sii.m_data.m_attrType3, sii.m_data.m_value3));
			}
		}
		
		extendExtAttr(seds);
	}
	
	private void titleMgr_getAttrChange()
	{
		List<ServerExtData> seds = new List<ServerExtData>();
		
		TitleData td = Globals.Instance.TitleTable.GetData(m_titleID);
		// An unknown title id adds nothing.
		if (td != null)
		{
			seds.AddRange(td.GetAttrs());
		}

		extendExtAttr(seds);
	}

	//////////////////////////////////////////////////
	///计算一级属性
	private void calFirstAttr()
	{
		//计算力量
		calSTR();

		//计算智力
		calINT();
		
		//计算敏捷
		calDEX();

		//计算气血
		calHP();
	}
	
	private void calSTR()
	{
		extra_STR = getExtAttrValue(EXTATTR_STR);
		percent_STR = getExtAttrValue(PERATTR_STR);
		// (base + extra + buff − debuff) × (1 + percent); calINT and calDEX follow the same
		// pattern.
		total_STR = (base_STR + extra_STR + buff_STR - debuff_STR) * (1 + percent_STR);
	}
	
	private void calINT()
	{
		extra_INT = getExtAttrValue(EXTATTR_INT);
		percent_INT = getExtAttrValue(PERATTR_INT);
		total_INT = (base_INT + extra_INT + buff_INT - debuff_INT) * (1 + percent_INT);
	}
	
	private void calDEX()
	{
		extra_DEX = getExtAttrValue(EXTATTR_DEX);
		percent_DEX = getExtAttrValue(PERATTR_DEX);
		total_DEX = (base_DEX + extra_DEX + buff_DEX - debuff_DEX) * (1 + percent_DEX);
	}
	
	private void calHP()
	{
		// HP also gains a level-based amount from ExpTable on top of its bonuses.
		extra_HP = Globals.Instance.ExpTable.GetAddHp((int)lv) + getExtAttrValue(EXTATTR_HP);
		percent_HP = getExtAttrValue(PERATTR_HP);
		max_HP = (base_HP + extra_HP + buff_HP - debuff_HP) * (1 + percent_HP);
	}
	
	//////////////////////////////////////////////////
	///计算二级属性
	private void calSecondAttr()
	{
		calPATK();
		
		calMATK();
		
		calCATK();

		calPDEF();
		
		calMDEF();
	}
	
	private void calPATK()
	{
		// Uses float division for level: C1 0.5, total_STR 100, X1 2 and lv 35 give 0.5 × 100 ×
		// 5.5 = 275, plus the flat PATK bonus.
		extra_PATK = C1 * total_STR * (X1 + lv/10f) + getExtAttrValue(EXTATTR_PATK);
		percent_PATK = getExtAttrValue(PERATTR_PATK);
	}
	
	private void calMATK()
	{
		extra_MATK = C2 * total_INT * (X2 + lv/10f) + getExtAttrValue(EXTATTR_MATK);
		percent_MATK = getExtAttrValue(PERATTR_MATK);
	}
	
	private void calCATK()
	{
		extra_CATK = getExtAttrValue(EXTATTR_CATK);
	}
	
	private void calPDEF()
	{
		extra_PDEF = C3 * total_STR * (X3 + lv/10f) + getExtAttrValue(EXTATTR_PDEF);
		percent_PDEF = getExtAttrValue(PERATTR_PDEF);
	}
	
	private void calMDEF()
	{
		extra_MDEF = C4 * total_INT * (X4 + lv/10f) + getExtAttrValue(EXTATTR_MDEF);
		percent_MDEF = getExtAttrValue(PERATTR_MDEF);
	}
	
	//////////////////////////////////////////////////
	///计算战斗属性
	private void calBattleAttr()
	{
		//伤害加成
		calRDMG();
		
		// 命中
		calHIT();

		// 暴击
		calCRI();
		
		//闪避
		calDOD(); 
		
		//格挡
		calPAR(); 
		
		//韧性
		calRES(); 
		
		//破击
		calPEN();
		
		//暴击效果
		calCRIX();

		//格挡效果
		calPARX();
	}
	
	private void calRDMG()
	{
		// Example: CP1 0.01, lv 35 and CP2 0.1 give 0.45.
		extra_RDMG = CP1 * lv + CP2;
	}
	
	private void calHIT()
	{
		// Integer tier, unlike the lv/10f in attack and defense: lv 35 gives 3. The fix table
		// receives the tier, the attribute id and the summed LV_HIT bonus.
		int level = (int)lv / 10;
		extra_HIT = C5 * total_DEX * (X5 + level) + getExtAttrValue(EXTATTR_HIT) + Globals.Instance.AttrFixTable.GetAttrFixValue(level, EXTATTR_LV_HIT, getExtAttrValue(EXTATTR_LV_HIT));
	}

	private void calCRI()
	{
		int level = (int)lv / 10;
		extra_CRI = C7 * total_DEX * (X7 + level) + getExtAttrValue(EXTATTR_CRI) + Globals.Instance.AttrFixTable.GetAttrFixValue(level, EXTATTR_LV_CRI, getExtAttrValue(EXTATTR_LV_CRI));
	}

	private void calDOD()
	{
		int level = (int)lv / 10;
		extra_DOD = C6 * total_DEX * (X6 + level) + getExtAttrValue(EXTATTR_DOD) + Globals.Instance.AttrFixTable.GetAttrFixValue(level, EXTATTR_LV_DOD, getExtAttrValue(EXTATTR_LV_DOD));
	}
	
	private void calPAR()
	{
		int level = (int)lv / 10;
		extra_PAR = C8 * total_DEX * (X8 + level) + getExtAttrValue(EXTATTR_PAR) + Globals.Instance.AttrFixTable.GetAttrFixValue(level, EXTATTR_LV_PAR, getExtAttrValue(EXTATTR_LV_PAR));
	}
	
	private void calRES()
	{
		int level = (int)lv / 10;
		// Resistance and penetration have no DEX term; only flat bonuses and the level fix apply.
		extra_RES = getExtAttrValue(EXTATTR_RES) + Globals.Instance.AttrFixTable.GetAttrFixValue(level, EXTATTR_LV_RES, getExtAttrValue(EXTATTR_LV_RES));
	}
	
	private void calPEN()
	{
		int level = (int)lv / 10;
		extra_PEN = getExtAttrValue(EXTATTR_PEN) + Globals.Instance.AttrFixTable.GetAttrFixValue(level, EXTATTR_LV_PEN, getExtAttrValue(EXTATTR_LV_PEN));
	}
	
	private void calCRIX()
	{
		extra_CRIX = getExtAttrValue(EXTATTR_CRIX);
	}
	
	private void calPARX()
	{
		extra_PARX = getExtAttrValue(EXTATTR_PARX);
	}
	
	//////////////////////////////////////////////////
	///计算其他属性
	private void calOtherAttr()
	{
		calSpeed();
		
		calBlood();
	}
	
	private void calSpeed()
	{
		// Only the bonus part is set here; getAttackSpeed combines it with base, buff and debuff.
		extra_Speed = getExtAttrValue(EXTATTR_SPEED);
	}
	
	private void calBlood()
	{
		extra_BLOOD = getExtAttrValue(EXTATTR_BLOOD);
	}
}
