/*
 * Describes one gift stack, with its type, optional level and count, as XML attributes.
 */
using System.Xml.Serialization;

public class GiftData {
	[XmlAttribute]
	public string GiftType;
	[XmlAttribute]
	public int? LevelId;
	[XmlAttribute]
	public int Quantity;
}
