/*
 * Declares an exception that adds nothing to ConfigurationException; each of its seven
 * constructors forwards its arguments unchanged, so its only effect is a separate type that catch
 * blocks can tell apart.
 */
using System;
using System.Configuration;
using System.Xml;
namespace Commons.Settings
{
	public class EConfigurationFileName : ConfigurationException
	{
		public EConfigurationFileName() : base()
		{
		}

		public EConfigurationFileName(string message) : base(message)
		{
		}

		public EConfigurationFileName(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// The node lets the base class report file and line.
		/// </summary>
		public EConfigurationFileName(string message, XmlNode node) : base(message, node)
		{
		}

		public EConfigurationFileName(string message, Exception inner, XmlNode node) : base(message, inner, node)
		{
		}

		public EConfigurationFileName(string message, string filename, int line) : base(message, filename, line)
		{
		}

		public EConfigurationFileName(string message, Exception inner, string filename, int line) : base(message, inner, filename, line)
		{
		}
	}
}
