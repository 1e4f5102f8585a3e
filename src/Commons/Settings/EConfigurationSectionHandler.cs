/*
 * Declares a ConfigurationException subclass with no members beyond constructors, each mirroring a
 * base overload, so throwing it differs from throwing the base only in the type a handler sees.
 */
using System;
using System.Configuration;
using System.Xml;
namespace Commons.Settings
{
	public class EConfigurationSectionHandler : ConfigurationException
	{
		public EConfigurationSectionHandler() : base()
		{
		}

		public EConfigurationSectionHandler(string message) : base(message)
		{
		}

		public EConfigurationSectionHandler(string message, Exception inner) : base(message, inner)
		{
		}

		public EConfigurationSectionHandler(string message, XmlNode node) : base(message, node)
		{
		}

		public EConfigurationSectionHandler(string message, Exception inner, XmlNode node) : base(message, inner, node)
		{
		}

		/// <summary>
		/// Use this overload when the location is known as text rather than as a parsed node.
		/// </summary>
		public EConfigurationSectionHandler(string message, string filename, int line) : base(message, filename, line)
		{
		}

		public EConfigurationSectionHandler(string message, Exception inner, string filename, int line) : base(message, inner, filename, line)
		{
		}
	}
}
