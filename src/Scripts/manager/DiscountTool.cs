/*
 * Maps the server's discount code to DiscountType; codes 1 to 5 map in order, and any other code
 * falls back to Stone, like code 1.
 */
using UnityEngine;

public static class DiscountTool
{
    public static DiscountType GetTypeByServerType(int serverType)
    {
        switch (serverType)
        {
            case 1:
                return DiscountType.Stone;
            case 2:
                return DiscountType.Enhance;
            case 3:
                return DiscountType.Sign;
            case 4:
                return DiscountType.Wash;
            case 5:
                return DiscountType.Foster;
            default:
                return DiscountType.Stone;
        }
    }
}
