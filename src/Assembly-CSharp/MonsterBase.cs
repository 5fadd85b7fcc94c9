/*
 * Describes a monster's id, name, outlook, level, rarity and height, so that it can be written
 * either as XML attributes or as protobuf-net fields.
 */
using ProtoBuf;
using System;
using System.Xml.Serialization;

[global::ProtoBuf.ProtoContract]
[global::ProtoBuf.ProtoInclude(20, typeof(KingBase))]
[Serializable]
public class MonsterBase
{
    [global::ProtoBuf.ProtoMember(1)]
    [XmlAttribute("Id")]
    public int Id { get; set; }

    [XmlAttribute("Name")]
    [global::ProtoBuf.ProtoMember(2)]
    public string Name { get; set; }

    [XmlAttribute("OutLook")]
    [global::ProtoBuf.ProtoMember(3)]
    public string OutLook { get; set; }

    [global::ProtoBuf.ProtoMember(4)]
    [XmlAttribute("Level")]
    public int Level { get; set; }

    [XmlAttribute("Rare")]
    [global::ProtoBuf.ProtoMember(5)]
    public int Rare { get; set; }

    [global::ProtoBuf.ProtoMember(6)]
    [XmlAttribute("Height")]
    public float Height { get; set; }
}
