/*
 * Constant.Data.DATA_FILE_EXTENSION holds one shared file extension string.
 */
namespace ixtador
{
    public class Constant
    {
        public class Data
        {
            public const string DATA_FILE_EXTENSION = ".protodata";
        }
    }
}
