using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CALDEZO.Packager
{
	/// <summary>
	/// A device's network configuration, stored as the XML of a .netcfg file. Addresses are
	/// written as their dotted text; a null address or array is left out and reads back as null.
	/// </summary>
	public class NetworkConfig
	{
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(NetworkConfig));

		public bool DHCP { get; set; }
		public bool IPv4ALL { get; set; }
		public bool mDNS { get; set; }
		public bool NTP { get; set; }

		[XmlIgnore]
		public IPAddress IPAddress { get; set; }
		[XmlIgnore]
		public IPAddress Netmask { get; set; }
		[XmlIgnore]
		public IPAddress Broadcast { get; set; }
		[XmlIgnore]
		public IPAddress Gateway { get; set; }

		[XmlElement("IPAddress")]
		public string IPAddressText
		{
			get { return Format(IPAddress); }
			set { IPAddress = Parse(value); }
		}

		[XmlElement("Netmask")]
		public string NetmaskText
		{
			get { return Format(Netmask); }
			set { Netmask = Parse(value); }
		}

		[XmlElement("Broadcast")]
		public string BroadcastText
		{
			get { return Format(Broadcast); }
			set { Broadcast = Parse(value); }
		}

		[XmlElement("Gateway")]
		public string GatewayText
		{
			get { return Format(Gateway); }
			set { Gateway = Parse(value); }
		}

		public StaticRoute[] Routes { get; set; }
		public string[] NTPServers { get; set; }

		/// <summary>
		/// Reads a configuration; a stream that holds no configuration throws InvalidOperationException.
		/// </summary>
		public static NetworkConfig FromXml(Stream stream)
		{
			return (NetworkConfig)serializer.Deserialize(stream);
		}

		/// <summary>
		/// The configuration as an XML document, the text of a .netcfg file.
		/// </summary>
		public override string ToString()
		{
			using(MemoryStream stream = new MemoryStream())
			{
				using(XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
				{
					serializer.Serialize(writer, this);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		internal static string Format(IPAddress address)
		{
			return address != null ? address.ToString() : null;
		}

		internal static IPAddress Parse(string text)
		{
			return text != null ? IPAddress.Parse(text) : null;
		}
	}
}
