/*
 * Gives one more ConfigurationException subtype with no fields; each constructor simply chains to
 * the matching base constructor, so message, inner exception and location come entirely from the
 * base.
 */
using System;
using System.Configuration;
using System.Xml;
namespace Commons.Settings
{
	public class EConfigurationNotLoaded : ConfigurationException
	{
		public EConfigurationNotLoaded() : base()
		{
		}

		public EConfigurationNotLoaded(string message) : base(message)
		{
		}

		public EConfigurationNotLoaded(string message, Exception inner) : base(message, inner)
		{
		}

		public EConfigurationNotLoaded(string message, XmlNode node) : base(message, node)
		{
		}

		public EConfigurationNotLoaded(string message, Exception inner, XmlNode node) : base(message, inner, node)
		{
		}

		/// <summary>
		/// Filename and line are kept by the base, which exposes them as Filename and Line.
		/// </summary>
		public EConfigurationNotLoaded(string message, string filename, int line) : base(message, filename, line)
		{
		}

		public EConfigurationNotLoaded(string message, Exception inner, string filename, int line) : base(message, inner, filename, line)
		{
		}
	}
}
