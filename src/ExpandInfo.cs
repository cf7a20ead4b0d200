/*
 * Holds three integers that are serialized as XML attributes.
 */
using System.Xml.Serialization;

namespace talleno.Setting　
{　
	public struct ExpandInfo
	{
		[XmlAttribute]
		public int BuildId;
		[XmlAttribute]
		public int Id;
		
		[XmlAttribute]
		public int Count;
	}
}
