// SCAFFOLD: empty declaration, to be replaced by the real type
namespace SE
{
    public enum DES
    {
        ERR_35, ERR_50, ERR_36, ERR_37, ERR_53, ERR_54, ERR_21, ERR_22, ERR_56, ERR_57, ERR_58, ERR_51, ERR_52, ERR_44, ERR_0, ERR_1, ERR_2, ERR_3, ERR_4, ERR_5, ERR_6, ERR_7, ERR_8, ERR_9, ERR_10, ERR_11, ERR_12, ERR_13, ERR_14, ERR_30, ERR_31, ERR_32, ERR_33, ERR_34, ERR_38, ERR_39, ERR_40, ERR_41, ERR_43, ERR_45, ERR_48, ERR_55, ERR_59, ERR_60, ERR_61, ERR_62, ERR_63
    }
}
