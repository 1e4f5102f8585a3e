/*
 * Holds the plugin's settings. Load reads the serialized fields from PUses.xml next to the
 * executing assembly and falls back to constructor defaults when that fails. AfterCreation then
 * fills the XmlIgnore fields: the upper-case postfix, the indent string and the set of known unit
 * base names found under PrefixUnitPath.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using Boolean = System.Boolean;
using Borland.Delphi;
using Commons.Settings;
using System.Windows.Forms;

namespace Options {
	[TUnitNameAttribute("Options")]
	public partial class TOptions : TSettingsObject {
		
		/// <summary>
		/// XmlIgnore fields are derived by AfterCreation and are not read from the file.
		/// </summary>
		[XmlIgnoreAttribute]
		public string UnitPostfix;
		
		[XmlIgnoreAttribute]
		public string UsesIndent;
		
		[XmlIgnoreAttribute]
		public Hashtable KnownNamespaceHash;
		public string ClassPrefix;
		public int Indent;
		public Boolean AddPrefixDefault;
		public Boolean RemoveUnprefixedDefault;
		public string PrefixUnitPath;
		public Keys ItemInterfaceShortcut;
		public Keys ItemImplementationShortcut;
		public Keys ItemRemoveNonPrefixShortCut;
		
		// Computes dynamic fields
		private void AfterCreation() {
			// Example: ClassPrefix "t" gives ".T", and Indent 2 gives two spaces.
			UnitPostfix = "." + ClassPrefix.ToUpper();
			UsesIndent = new String(' ', Indent);
			
			KnownNamespaceHash.Clear();
			try {
				// Example: "SysUtils.T.pas" adds key "SYSUTILS", while "System.T.pas" is skipped.
				// An unreadable or empty path leaves the table empty.
				foreach (string tmpPas in Directory.GetFileSystemEntries(PrefixUnitPath, "*.pas")) {
					string tmpNameWithoutExt = Path.GetFileNameWithoutExtension(tmpPas).ToUpper();
					if (tmpNameWithoutExt.ToUpper().EndsWith(UnitPostfix) &&
					        (tmpNameWithoutExt != "SYSTEM" + UnitPostfix)) {
						KnownNamespaceHash.Add(tmpNameWithoutExt.Substring(0, tmpNameWithoutExt.Length - UnitPostfix.Length), null);
					}
				}
			} catch (Exception) {}
			
			// Can't find any units --> empty PrefixUnitPath
			if (KnownNamespaceHash.Count == 0) AddPrefixDefault = false;
		}
		
		// Static methods
		[TMethodAttribute(4u)]
		public static TOptions Load(TOptions.OptionsClass Self) {
			TOptions result;
			try {
				// Try load configuration file		
				result = (TOptions)LoadFrom(TOptions.OptionsClass.Instance,
					Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+Path.DirectorySeparatorChar+"PUses.xml");
			} catch (Exception) {
				// If load fails create default
				result = new TOptions();
			}
			// Runs for loaded and default objects alike, so the derived fields are always filled.
			result.AfterCreation();
			return result;
		}

		// Constructors
		public TOptions() {
			// These defaults apply when PUses.xml cannot be loaded.
			KnownNamespaceHash = new Hashtable();
			ClassPrefix = "T";
			Indent = 2;
			AddPrefixDefault = true;
			RemoveUnprefixedDefault = false;
			PrefixUnitPath = "";
			ItemInterfaceShortcut = Keys.None;
			ItemImplementationShortcut = Keys.None;
			ItemRemoveNonPrefixShortCut = Keys.None;
		}

	}
}
