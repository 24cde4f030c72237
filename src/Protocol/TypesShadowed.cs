using ProtoBuf;

// Protocol structures whose names a global table class also uses (callers write ixtador.X)
namespace ixtador
{
    [ProtoContract]
    public class DrugData : ProtoMessage
    {
        [ProtoMember(1)]
        public int attrType;
        [ProtoMember(2)]
        public int level;
        [ProtoMember(3)]
        public int cnt;
    }

    [ProtoContract]
    public class EquipData : ProtoMessage
    {
        [ProtoMember(1)]
        public int equipID;
        [ProtoMember(2)]
        public int equipLv;
        [ProtoMember(3)]
        public int index;
    }

    [ProtoContract]
    public class SkillPlateData : ProtoMessage
    {
        [ProtoMember(1)]
        public int skillID;
        [ProtoMember(2)]
        public int skillLevel;
    }
}
