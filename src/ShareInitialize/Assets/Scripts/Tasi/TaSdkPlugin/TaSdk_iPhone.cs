/*
 * Four enums whose members carry explicit codes starting at 1, so a zero or default value matches
 * no named member.
 */
using UnityEngine;

public enum TDGAAccountType
{
    Default = 1,
    Sina = 2,
    QQ = 3,
    Tencent = 4,
    t91 = 5
}

public enum TDGAGender
{
    Male = 1,
    Female = 2
}

public enum TDGACurrencyType
{
    USD = 1,
    RMB = 2,
    EUR = 3,
    JAP = 4
}

public enum TDGAPaymentType
{
    IAP = 1,
    AliPay = 2,
    TenPay = 3,
    PrePaidCard = 4,
    SMS = 5,
    Banking = 6,
    Other = 7
}
