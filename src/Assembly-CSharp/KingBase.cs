/*
 * Extends MonsterBase with an Hp value serialized through protobuf-net and XML.
 */
using System;
using ProtoBuf;
using System.Xml.Serialization;

[Serializable]
[ProtoContract]
public class KingBase : MonsterBase
{

    /// <summary>
    /// Tag 1 does not clash with MonsterBase's Id, because protobuf-net writes subclass fields in
    /// their own nested message.
    /// </summary>
    [ProtoMember(1)]
    [XmlAttribute("Hp")]
    public int Hp { get; set; }

}
