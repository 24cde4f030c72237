/*
 * Three plain data holders. Each setter assigns one field and returns the same instance, so calls
 * can be chained on one line.
 */
using UnityEngine;

/// <summary>
/// Describes one charge: real currency amount and type, virtual currency amount and type, and
/// payment type.
/// </summary>
public class TDGAChargeInfo
{
	public string chargeID = "";
	public double currency;
	public TDGACurrencyType currencyType = TDGACurrencyType.RMB;
	public double virtualCurrency;
	public int virtualCurrencyType;
	public TDGAPaymentType chargeType = TDGAPaymentType.Other;
	
	public TDGAChargeInfo setChargeID(string id)
	{
		chargeID = id;
		return this;
	}
	
	public TDGAChargeInfo setCurrency(double cur)
	{
		currency = cur;
		return this;
	}
	
	public TDGAChargeInfo setCurrencyType(TDGACurrencyType type)
	{
		currencyType = type;
		return this;
	}
	
	public TDGAChargeInfo setVirtualCurrency(double vc)
	{
		virtualCurrency = vc;
		return this;
	}
	
	public TDGAChargeInfo setVirtualCurrencyType(int vcType)
	{
		virtualCurrencyType = vcType;
		return this;
	}
	
	public TDGAChargeInfo setChargeType(TDGAPaymentType payType)
	{
		chargeType = payType;
		return this;
	}
}

/// <summary>
/// Describes one purchase: the item id, name, type and count, plus the virtual currency spent and
/// the purchase type.
/// </summary>
public class TDGAPurchaseInfo
{
	public string itemId = "";
	public string itemName = "";
	public string itemType = "";
	public double virtualCurrency;
	public int virtualCurrencyType;
	public int itemNumber;
	public int purchaseType;
	
	public TDGAPurchaseInfo setVirtualCurrency(double vc)
	{
		virtualCurrency = vc;
		return this;
	}
	
	public TDGAPurchaseInfo setVirtualCurrencyType(int type)
	{
		virtualCurrencyType = type;
		return this;
	}
	
	public TDGAPurchaseInfo setItemId(string id)
	{
		itemId = id;
		return this;
	}
	
	public TDGAPurchaseInfo setItemName(string name)
	{
		itemName = name;
		return this;
	}
	
	public TDGAPurchaseInfo setItemType(string type)
	{
		itemType = type;
		return this;
	}
	
	public TDGAPurchaseInfo setItemNumber(int number)
	{
		itemNumber = number;
		return this;
	}
	
	public TDGAPurchaseInfo setPurchaseType(int type)
	{
		purchaseType = type;
		return this;
	}
}

/// <summary>
/// Describes one user: id, sex, age, account type and account name; the strings default to empty
/// rather than null.
/// </summary>
public class TDGAUserProfile
{
	public string mUserId = "";
	public TDGAGender mSex = TDGAGender.Male;
	public int mAge;
	public TDGAAccountType mAccountType = TDGAAccountType.Default;
	public string mAccount = "";
	
	public TDGAUserProfile setUserId(string userId)
	{
		mUserId = userId;
		return this;
	}
	
	public TDGAUserProfile setAccountType(TDGAAccountType type)
	{
		mAccountType = type;
		return this;
	}
	
	public TDGAUserProfile setAccount(string account)
	{
		mAccount = account;
		return this;
	}
	
	public TDGAUserProfile setSex(TDGAGender sex)
	{
		mSex = sex;
		return this;
	}
	
	public TDGAUserProfile setAge(int age)
	{
		mAge = age;
		return this;
	}
	
}
