// SCAFFOLD: empty declaration, to be replaced by the real type
namespace ixtador
{
    public enum ChatType
    {
        SYS, USER, BROADCAST, ToSingle, World, Broadcast, Announcement, CHAT_SYSTEM_BROADCAST, ChatType_Channel, ChatType_Private, ChatType_GM, CHAT_TYPE_SYS, CHAT_INFO
    }
}
