/*
 * Routes protobuf-net serialization across several TypeModels, each call using the first model, in
 * constructor order, that defines the type.
 */
using System;
using System.IO;
using ProtoBuf.Meta;

namespace ixtador {
    public class mw_proto_serializer {
        ProtoBuf.Meta.TypeModel[] m_typeModels = null;
        public mw_proto_serializer(params ProtoBuf.Meta.TypeModel[] args) {
            m_typeModels = args;
        }

        /// <summary>
        /// Returns null when no model defines t; the o argument is not used, so each call builds a
        /// new object.
        /// </summary>
        public object Deserialize(Stream stm, object o, Type t) {
            foreach (TypeModel tm in m_typeModels) {
                if (tm.IsDefined(t)) {
                    return tm.Deserialize(stm, null, t);
                }
            }
            return null;
        }

        /// <summary>
        /// Writes nothing when no model defines the object's runtime type.
        /// </summary>
        public void Serialize(Stream stm, object o) {
            foreach (TypeModel tm in m_typeModels) {
                if (tm.IsDefined(o.GetType())) {
                    tm.Serialize(stm, o);
                    return;
                }
            }
        }
    }
}
