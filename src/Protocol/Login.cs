// Login and account messages (login server) and the platform hand-over types.
using ProtoBuf;

namespace ixtador
{
    /// <summary>
    /// protobuf-net identifies each field by its ProtoMember number rather than by its name.
    /// Renumbering a field breaks exchange with the server, while renaming one does not.
    /// </summary>
    [ProtoContract]
    public class User : ProtoMessage
    {
        [ProtoMember(1)]
        public string username;
        [ProtoMember(2)]
        public string password;
        [ProtoMember(3)]
        public ClientType clientType;
        [ProtoMember(4)]
        public string cookie;

        public enum ClientType
        {
            CLIENT_ANDROID = 0
        }
    }

    [ProtoContract]
    public class DeviceID : ProtoMessage
    {
        /// <summary>
        /// This reuses User.ClientType rather than PlatformUser.ClientType, and each of those enums
        /// names only the value 0.
        /// </summary>
        [ProtoMember(1)]
        public User.ClientType clientType;
        [ProtoMember(2)]
        public string deviceID;
        [ProtoMember(3)]
        public string username;
        [ProtoMember(4)]
        public string password;
    }

    [ProtoContract]
    public class PlatformUser : ProtoMessage
    {
        [ProtoMember(1)]
        public string deviceID;
        [ProtoMember(2)]
        public PlatformType platform;
        [ProtoMember(3)]
        public string platformID;
        [ProtoMember(4)]
        public string session;
        [ProtoMember(5)]
        public int serverID;
        [ProtoMember(6)]
        public ClientType clientType;

        public enum PlatformType
        {
            /// <summary>
            /// The platform is sent as field 5's neighbour, field 2, by its number, so renumbering
            /// these members changes what the server receives.
            /// </summary>
            PLATFORM_SQALIYUN = 0,
            PLATFORM_IPHONE = 1,
            GFAN = 2,
            PT_6677 = 3,
            apple2 = 4,
            PlatformUserTypeIos = 5,
            PlatformUserTypeAndroidOppo = 6,
            PlatformUserTypeAndriodNewYxd = 7
        }

        public enum ClientType
        {
            CLIENT_DSMAIO = 0
        }
    }

    // errCode: 1 = the account has a character, 2 = new account, < 0 = error
    [ProtoContract]
    public class LoginReturn : ProtoMessage
    {
        /// <summary>
        /// LoginReturnRes.LoginSuccess further below also equals 1.
        /// </summary>
        [ProtoMember(1)]
        public int errCode;
        [ProtoMember(2)]
        public int sessionID;
        [ProtoMember(3)]
        public int serverTime;
    }

    [ProtoContract]
    public class DepositID : ProtoMessage
    {
        [ProtoMember(1)]
        public int sessionID;
        [ProtoMember(2)]
        public int uid;
        [ProtoMember(3)]
        public string depositID;
        [ProtoMember(4)]
        public int platformType;
    }

    [ProtoContract]
    public class CreateUserReturn : ProtoMessage
    {
        [ProtoMember(1)]
        public int errCode;
    }

    // Switches the Android platform SDK hands back to the game (0 = show, 1 = hide).
    public class AndroidCallbackMessage
    {
        /// <summary>
        /// These fields are static and belong to no ProtoContract, so they are shared by the whole
        /// process and are not part of any message. Both start at 0, the show setting.
        /// </summary>
        public static int configUserAccount;
        public static int configSwitch;
    }
}

namespace ixtador.pb
{
    public enum LoginReturnRes
    {
        LoginSuccess = 1
    }
}
