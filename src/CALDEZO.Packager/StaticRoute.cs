/*
 * Holds one route as three IPAddress values that XmlSerializer skips, while the paired string
 * properties carry them as the NetworkAddress, NetworkMask and Gateway elements, converting
 * through NetworkConfig's Format and Parse.
 */
using System;
using System.Net;
using System.Xml.Serialization;

namespace CALDEZO.Packager
{
	/// <summary>
	/// A static route of a NetworkConfig, its addresses written as dotted text.
	/// </summary>
	public class StaticRoute
	{
		[XmlIgnore]
		public IPAddress NetworkAddress { get; set; }
		[XmlIgnore]
		public IPAddress NetworkMask { get; set; }
		[XmlIgnore]
		public IPAddress Gateway { get; set; }

		/// <summary>
		/// A malformed address makes Parse throw while reading, so one bad route stops the whole
		/// document from loading.
		/// </summary>
		[XmlElement("NetworkAddress")]
		public string NetworkAddressText
		{
			get { return NetworkConfig.Format(NetworkAddress); }
			set { NetworkAddress = NetworkConfig.Parse(value); }
		}

		[XmlElement("NetworkMask")]
		public string NetworkMaskText
		{
			get { return NetworkConfig.Format(NetworkMask); }
			set { NetworkMask = NetworkConfig.Parse(value); }
		}

		[XmlElement("Gateway")]
		public string GatewayText
		{
			get { return NetworkConfig.Format(Gateway); }
			set { Gateway = NetworkConfig.Parse(value); }
		}
	}
}
