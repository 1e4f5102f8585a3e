/*
 * Defines an exception type that holds no state and only chains to ConfigurationException; a
 * caller picks the constructor by what it knows of the failure: just text, a wrapped cause, an XML
 * node, or an explicit file and line.
 */
using System;
using System.Configuration;
using System.Xml;
namespace Commons.Settings
{
	public class EConfigurationSectionHandlerInterface : ConfigurationException
	{
		public EConfigurationSectionHandlerInterface() : base()
		{
		}

		public EConfigurationSectionHandlerInterface(string message) : base(message)
		{
		}

		public EConfigurationSectionHandlerInterface(string message, Exception inner) : base(message, inner)
		{
		}

		public EConfigurationSectionHandlerInterface(string message, XmlNode node) : base(message, node)
		{
		}

		public EConfigurationSectionHandlerInterface(string message, Exception inner, XmlNode node) : base(message, inner, node)
		{
		}

		public EConfigurationSectionHandlerInterface(string message, string filename, int line) : base(message, filename, line)
		{
		}

		/// <summary>
		/// The fullest overload, passing both the cause and the location to the base.
		/// </summary>
		public EConfigurationSectionHandlerInterface(string message, Exception inner, string filename, int line) : base(message, inner, filename, line)
		{
		}
	}
}
