/*
 * Discount kinds numbered 0 to 4 in declaration order, so reordering the members changes their
 * values.
 */
using System;

using confint = System.Int32;
using strint = System.Int32;
using keyint = System.Int32;
using floatint = System.Single;

public enum DiscountType
{
    Stone, // 打孔
    Enhance,//强化
    Sign,
    Wash,
    Foster // 培养
}
