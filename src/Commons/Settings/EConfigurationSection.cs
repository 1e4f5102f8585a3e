/*
 * Supplies an exception type distinct from its ConfigurationException base but identical in
 * content, since every constructor only passes its arguments through.
 */
using System;
using System.Configuration;
using System.Xml;
namespace Commons.Settings
{
	public class EConfigurationSection : ConfigurationException
	{
		public EConfigurationSection() : base()
		{
		}

		public EConfigurationSection(string message) : base(message)
		{
		}

		public EConfigurationSection(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// An XmlNode argument lets the base derive the failing file and line from the node rather
		/// than from explicit values.
		/// </summary>
		public EConfigurationSection(string message, XmlNode node) : base(message, node)
		{
		}

		public EConfigurationSection(string message, Exception inner, XmlNode node) : base(message, inner, node)
		{
		}

		public EConfigurationSection(string message, string filename, int line) : base(message, filename, line)
		{
		}

		public EConfigurationSection(string message, Exception inner, string filename, int line) : base(message, inner, filename, line)
		{
		}
	}
}
