/*
 * Adds a further exception type under ConfigurationException whose seven constructors match the
 * base overloads one for one and forward every argument, leaving storage of message, inner cause
 * and location to the base class.
 */
using System;
using System.Configuration;
using System.Xml;
namespace Commons.Settings
{
	public class EConfigurationSectionHandlerAssembly : ConfigurationException
	{
		public EConfigurationSectionHandlerAssembly() : base()
		{
		}

		public EConfigurationSectionHandlerAssembly(string message) : base(message)
		{
		}

		/// <summary>
		/// The inner exception keeps the original failure for the caller to inspect.
		/// </summary>
		public EConfigurationSectionHandlerAssembly(string message, Exception inner) : base(message, inner)
		{
		}

		public EConfigurationSectionHandlerAssembly(string message, XmlNode node) : base(message, node)
		{
		}

		public EConfigurationSectionHandlerAssembly(string message, Exception inner, XmlNode node) : base(message, inner, node)
		{
		}

		public EConfigurationSectionHandlerAssembly(string message, string filename, int line) : base(message, filename, line)
		{
		}

		public EConfigurationSectionHandlerAssembly(string message, Exception inner, string filename, int line) : base(message, inner, filename, line)
		{
		}
	}
}
