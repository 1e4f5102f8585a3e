/*
 * Stores settings as XML and reads .NET-style configuration files. Subclasses of TSettingsObject
 * write themselves with XmlSerializer to a stream, a file or an XmlDocument, and LoadFrom rebuilds
 * them from the class reference passed in. TSettingsSectionHandler turns a configuration section
 * element into such an object. TUserSettings loads a configuration file into an XmlDocument and
 * caches the appSettings values, the names of the top-level elements and the declared section
 * names. It reads typed attribute values by XPath and resolves declared sections to handler
 * results, throwing one of the exception classes at each failure point. The Unit classes chain
 * static constructors so each namespace's initialization runs after the ones it depends on.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using Borland.Delphi;
using Borland.Delphi.System;
using System.IO;
using System.Xml.Serialization;
using System.Configuration;
using System.Collections.Specialized;

namespace Commons.Settings
{
////////////////////////////////////////////////////////////////////////////////
//
//  Common routines for handling configuration information from .NET
//
//  TSettingsObject - base class for serializable settings objects
//
//  TSettingsSectionHandler - abstract, used for constructing sectionhandlers
//  for settings objects encapsulated into a configurationsection
//
//  TUserSettings - encapsulates a .NET configuration file-object with only the
//  required overhead
//
////////////////////////////////////////////////////////////////////////////////

public abstract class TSettingsObject : ICloneable {
	/// <summary>
	/// Cached serializer. StoreTo builds it lazily from the runtime class, and LoadFrom sets it to
	/// the serializer that read the object, so later StoreTo and Clone calls reuse it.
	/// </summary>
	internal XmlSerializer Serializer = null;

	public void  StoreTo(System.IO.Stream Stream)
	{
		// Built from ClassType, the concrete runtime class, so a subclass is serialized with its
		// own public members rather than as the abstract base.
		if (Serializer == null) Serializer = new XmlSerializer(ClassInfo(ClassType() as Meta));
		Serializer.Serialize(Stream, this);
	}
	
	public void  StoreTo(string FileName)
	{
		// FileMode.Create truncates an existing file, so the file holds only this object's XML
		// afterwards.
		System.IO.Stream stream = new FileStream(FileName, FileMode.Create);
		try {
			StoreTo(stream);
		} finally {
			// The stream is closed in the finally block, so the file handle is released even when
			// serialization throws.
			stream.Close();
			Borland.Delphi.System.TObjectHelper.Free(stream);
		}
	}
	
	/// <summary>
	/// Serializes into memory, rewinds, then replaces the document's whole content with the result.
	/// </summary>
	public void  StoreTo(XmlDocument Node)
	{
		System.IO.Stream stream = new MemoryStream();
		try {
			StoreTo(stream);
			// Rewinding is required. Without it Load would start at the end of the stream and find
			// no root element.
			stream.Position = 0;
			// RemoveAll drops the previous content, so the document ends up holding only this
			// object's XML.
			Node.RemoveAll();
			Node.Load(stream);
		} finally {
			stream.Close();
			Borland.Delphi.System.TObjectHelper.Free(stream);
		}
	}
	
	/// <summary>
	/// Self chooses the type to deserialize through ClassInfo. The serializer is kept on the result
	/// so StoreTo and Clone need not build another one.
	/// </summary>
	public static object LoadFrom(Meta Self, System.IO.Stream Stream)
	{
		XmlSerializer mySerializer = new XmlSerializer(ClassInfo(Self));
		object o = mySerializer.Deserialize(Stream);
		((TSettingsObject) o).Serializer = mySerializer;
		return o;
	}
	
	public static object LoadFrom(Meta Self, string FileName)
	{
		// The file is opened read-only and closed in the finally block even when deserialization
		// fails.
		System.IO.Stream stream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
		try {
			return LoadFrom(Self, stream);
		} finally {
			stream.Close();
			Borland.Delphi.System.TObjectHelper.Free(stream);
		}
	}
	
	public static object LoadFrom(Meta Self, XmlDocument Node)
	{
		// The cast to XmlNode selects the node overload explicitly, so this call does not recurse
		// into itself.
		return LoadFrom(Self, (XmlNode) Node);
	}
	
	public static object LoadFrom(Meta Self, XmlNode Node)
	{
		XmlSerializer mySerializer = new XmlSerializer(ClassInfo(Self));
		// XmlNodeReader reads the node tree in memory, without turning it into text and parsing it
		// again.
		object o = mySerializer.Deserialize(new XmlNodeReader(Node));
		((TSettingsObject) o).Serializer = mySerializer;
		return o;
	}
	
	/// <summary>
	/// Deep copy by serializing and deserializing. Only the members XmlSerializer writes are
	/// copied. StoreTo runs first, so Serializer is set before Deserialize uses it.
	/// </summary>
	public object Clone()
	{
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		StoreTo(stream);
		// Rewind so Deserialize reads from the start of what StoreTo just wrote.
		stream.Position = 0;
		// Serializer is an internal field, which XmlSerializer does not write, so the clone starts
		// with a null serializer and builds one on its first StoreTo.
		object o = Serializer.Deserialize(stream);
		Borland.Delphi.System.TObjectHelper.Free(stream);
		return o;
	}
	
	[System.CLSCompliant(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class Meta : Borland.Delphi.System.TClass {
		internal static Meta Instance;

		public Meta() : base()
		{
			FInstanceTypeHandle = typeof(TSettingsObject).TypeHandle;
		}

		/// <summary>
		/// Creates the shared Instance, then forces TSettingsObject's static constructor, which in
		/// turn runs the unit's.
		/// </summary>
		static Meta()
		{
			Instance = new TSettingsObject.Meta();
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSettingsObject).TypeHandle);
		}
		
		public virtual object Create() {
			return Activator.CreateInstance(typeof(TSettingsObject));
		}
	}

	/// <summary>
	/// Free and the members below forward to TObjectHelper. The static ones take a Meta class
	/// reference where an instance method would take this.
	/// </summary>
	public void  Free()
	{
		Borland.Delphi.System.TObjectHelper.Free(this);
	}
	
	public Borland.Delphi.System.TClass ClassType()
	{
		return Borland.Delphi.System.TObjectHelper.ClassType(this);
	}
	
	public static string ClassName(Meta Self)
	{
		return Borland.Delphi.System.TObjectHelper.ClassName(Self);
	}
	
	public static bool ClassNameIs(Meta Self, string Name)
	{
		return Borland.Delphi.System.TObjectHelper.ClassNameIs(Self, Name);
	}
	
	public static Borland.Delphi.System.TClass ClassParent(Meta Self)
	{
		return Borland.Delphi.System.TObjectHelper.ClassParent(Self);
	}
	
	public static System.Type ClassInfo(Meta Self)
	{
		return Borland.Delphi.System.TObjectHelper.ClassInfo(Self);
	}
	
	public static bool InheritsFrom(Meta Self, Borland.Delphi.System.TClass AClass)
	{
		return Borland.Delphi.System.TObjectHelper.InheritsFrom(Self, AClass);
	}
	
	public static System.Reflection.MemberInfo MethodAddress(Meta Self, string AName)
	{
		return Borland.Delphi.System.TObjectHelper.MethodAddress(Self, AName);
	}
	
	public static string MethodName(Meta Self, System.Reflection.MemberInfo ACode)
	{
		return Borland.Delphi.System.TObjectHelper.MethodName(Self, ACode);
	}
	
	public object FieldAddress(string AName)
	{
		return Borland.Delphi.System.TObjectHelper.FieldAddress(this, AName);
	}
	
	public void  Dispatch(ref System.Object Message)
	{
		Borland.Delphi.System.TObjectHelper.Dispatch(this, ref Message);
	}


	
	/// <summary>
	/// Runs Unit's class constructor first, so unit initialization happens before any use of this
	/// type.
	/// </summary>
	static TSettingsObject()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle);
	}
}
/// <summary>
/// Alias type whose GetOriginalType maps to TSettingsObject.Meta. It is named in the TAliasType
/// attribute on CreateForClass's parameter.
/// </summary>
public class TSettingsObjectClass : TAliasTypeBase {
	public TSettingsObjectClass() : base()
	{
	}
	
	public System.Type GetOriginalType()
	{
		return typeof(TSettingsObject.Meta);
	}
}

////////////////////////////////////////////////////////////////////////////////
//
//  TSettingsSectionHandler - abstract, used for constructing sectionhandlers
//  for settings objects encapsulated into a configurationsection
//
////////////////////////////////////////////////////////////////////////////////
public abstract class TSettingsSectionHandler : IConfigurationSectionHandler {


	/// <summary>
	/// Entry point called for a configuration section. A subclass can satisfy it by calling
	/// CreateForClass with its own settings class.
	/// </summary>
	public abstract object Create(object Parent, object ConfigContext, System.Xml.XmlNode Section);
	
	/// <summary>
	/// Parent and ConfigContext are ignored. The section element itself goes to LoadFrom, so its
	/// name must match the root element XmlSerializer expects for that class, or Deserialize
	/// throws.
	/// </summary>
	protected object CreateForClass([TAliasType(typeof(TSettingsObjectClass))] TSettingsObject.Meta SettingsClass, object Parent, object ConfigContext, System.Xml.XmlNode Section)
	{
		return TSettingsObject.LoadFrom(SettingsClass, Section);
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	[System.CLSCompliant(false)]
	public class Meta : Borland.Delphi.System.TClass {
		internal static Meta Instance;

		public Meta() : base()
		{
			FInstanceTypeHandle = typeof(TSettingsSectionHandler).TypeHandle;
		}

		static Meta()
		{
			Instance = new TSettingsSectionHandler.Meta();
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSettingsSectionHandler).TypeHandle);
		}
		
		public virtual object Create() {
			return Activator.CreateInstance(typeof(TSettingsSectionHandler));
		}
	}

	/// <summary>
	/// Free and the members below forward to TObjectHelper, in the same way as in TSettingsObject.
	/// </summary>
	public void  Free()
	{
		Borland.Delphi.System.TObjectHelper.Free(this);
	}
	
	public Borland.Delphi.System.TClass ClassType()
	{
		return Borland.Delphi.System.TObjectHelper.ClassType(this);
	}
	
	public static string ClassName(Meta Self)
	{
		return Borland.Delphi.System.TObjectHelper.ClassName(Self);
	}
	
	public static bool ClassNameIs(Meta Self, string Name)
	{
		return Borland.Delphi.System.TObjectHelper.ClassNameIs(Self, Name);
	}
	
	public static Borland.Delphi.System.TClass ClassParent(Meta Self)
	{
		return Borland.Delphi.System.TObjectHelper.ClassParent(Self);
	}
	
	public static System.Type ClassInfo(Meta Self)
	{
		return Borland.Delphi.System.TObjectHelper.ClassInfo(Self);
	}
	
	public static bool InheritsFrom(Meta Self, Borland.Delphi.System.TClass AClass)
	{
		return Borland.Delphi.System.TObjectHelper.InheritsFrom(Self, AClass);
	}
	
	public static System.Reflection.MemberInfo MethodAddress(Meta Self, string AName)
	{
		return Borland.Delphi.System.TObjectHelper.MethodAddress(Self, AName);
	}
	
	public static string MethodName(Meta Self, System.Reflection.MemberInfo ACode)
	{
		return Borland.Delphi.System.TObjectHelper.MethodName(Self, ACode);
	}
	
	public object FieldAddress(string AName)
	{
		return Borland.Delphi.System.TObjectHelper.FieldAddress(this, AName);
	}
	
	public void  Dispatch(ref System.Object Message)
	{
		Borland.Delphi.System.TObjectHelper.Dispatch(this, ref Message);
	}


	
	/// <summary>
	/// Forces unit initialization before the handler type is used.
	/// </summary>
	static TSettingsSectionHandler()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle);
	}
}

////////////////////////////////////////////////////////////////////////////////
//
//  TUserSettings - encapsulates a .NET configuration file-object with only the
//  required overhead
//
////////////////////////////////////////////////////////////////////////////////
public class TUserSettings {
	/// <summary>
	/// Path of the loaded file. It is empty after the default constructor or a failed load, and
	/// SaveConfigFile writes back to it.
	/// </summary>
	internal string FFileName;
	/// <summary>
	/// Set true after the XML parses in LoadConfigFile and cleared when a load fails.
	/// ReloadCurrentFile sets it from whether the file exists.
	/// </summary>
	internal bool FFileValid;
	/// <summary>
	/// Built from /configuration/appSettings during LoadConfigFile. It is null after the default
	/// constructor.
	/// </summary>
	internal NameValueCollection FAppSettings;
	/// <summary>
	/// Name of each child node of /configuration, including configSections and appSettings. Comment
	/// nodes appear as "#comment".
	/// </summary>
	internal System.Collections.ArrayList FAllSections;
	/// <summary>
	/// The name attribute of each /configuration/configSections/section element. These are the
	/// sections GetConfig can resolve.
	/// </summary>
	internal System.Collections.ArrayList FConfigSections;

	/// <summary>
	/// The properties return the live fields, not copies. Browsable(false) hides them from the
	/// designer property grid.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	public NameValueCollection AppSettings
	{
		get
		{
			return FAppSettings;
		}
	}
	
	[System.ComponentModel.Browsable(false)]
	public System.Collections.ArrayList AllSections
	{
		get
		{
			return FAllSections;
		}
	}
	
	[System.ComponentModel.Browsable(false)]
	public System.Collections.ArrayList ConfigSections
	{
		get
		{
			return FConfigSections;
		}
	}
	[System.ComponentModel.Browsable(false)]
	public string FileName
	{
		get
		{
			return FFileName;
		}
	}
	[System.ComponentModel.Browsable(false)]
	public bool Valid
	{
		get
		{
			return FFileValid;
		}
	}

	/// <summary>
	/// Splits a section's type attribute at commas. For example, "My.Handler, MyAsm,
	/// Culture=neutral" gives type "My.Handler" and assembly "MyAsm". A value with no comma, such
	/// as "My.Handler", gives assembly "system".
	/// </summary>
	internal void  GetSectionInfo(string aSectionName, out bool aSectionPresent, out string aSectionType, out string aSectionHandlerAssembly)
	{
		// Matches only section elements directly under configSections, so a section declared
		// inside a sectionGroup reports as not present.
		XmlNode node = FXmlDoc.SelectSingleNode("/configuration/configSections/section[@name='" + aSectionName + "']");
		aSectionPresent = node != null;
		if (aSectionPresent) {
			int i;
			string s = node.Attributes["type"].Value;
			i = s.IndexOf(',');
			if (i >= 0) {
				// j finds a second comma, if any, so everything after the assembly name is
				// dropped.
				int j = s.IndexOf(',', i + 1);
				aSectionType = s.Substring(0, i).Trim();
				if (j > 0) aSectionHandlerAssembly = s.Substring(i + 1, j - (i + 1)).Trim();
				else aSectionHandlerAssembly = s.Substring(i + 1).Trim();
			}
			else {
				aSectionType = s.Trim();
				// "system" is the marker GetConfig maps to the assembly that holds
				// ConfigurationSettings.
				aSectionHandlerAssembly = "system";
			}
		}
		else {
			// Empty outputs when the section is not declared. GetConfig then returns null without
			// reading them.
			aSectionType = "";
			aSectionHandlerAssembly = "";
		}
	}
	
	/// <summary>
	/// Replays add, remove and clear children in document order. Duplicate adds append, so add a=1
	/// then add a=2 gives Get("a") = "1,2", and a later clear empties the collection. Other nodes,
	/// such as comments, are skipped.
	/// </summary>
	internal object HandleNameValueSection(XmlNode aNode)
	{
		XmlNode node;
		string key;
		System.Collections.Specialized.NameValueCollection collection = new System.Collections.Specialized.NameValueCollection();
		// last is Count - 1, so an empty section skips the do-while. Otherwise the loop visits
		// indexes 0 through last.
		int last = aNode.ChildNodes.Count - 1;
		int h = 0;
		if (last >= h) {
			do {
				node = aNode.ChildNodes[h];
				// Names are compared ordinally, so "Add" or "ADD" is ignored rather than treated
				// as add.
				if (string.CompareOrdinal(node.Name, "add") == 0) {
					key = node.Attributes["key"].Value;
					string value = node.Attributes["value"].Value;
					collection.Add(key, value);
				}
				else {
					if (string.CompareOrdinal(node.Name, "remove") == 0) {
						key = node.Attributes["key"].Value;
						collection.Remove(key);
					}
					else {
						if (string.CompareOrdinal(node.Name, "clear") == 0)
							collection.Clear();
					}
				}
				++h;
			} while(h != last + 1);
		}
		return collection;
	}
	
	/// <summary>
	/// Gives a minimal skeleton with empty configSections and appSettings. FFileName, FFileValid
	/// and FAppSettings are not touched, so saving needs SaveConfigFileAs with a name.
	/// </summary>
	protected internal void  CreateEmptyXmlDoc()
	{
		FXmlDoc = new System.Xml.XmlDocument();
		FXmlDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?>"
						+ "<configuration><configSections></configSections><appSettings></appSettings></configuration>");
	}

	/// <summary>
	/// The document that GetValue, GetConfig and the save methods query. It is null after the
	/// default constructor, after a failed load and while a reload starts.
	/// </summary>
	protected internal System.Xml.XmlDocument FXmlDoc = null;

	
	/// <summary>
	/// Leaves FXmlDoc null. LoadConfigFile or CreateEmptyXmlDoc must run before the readers are
	/// called.
	/// </summary>
	public TUserSettings() : base()
	{
		FFileName = "";
		FFileValid = false;
		FAppSettings = null;
	}
	
	/// <summary>
	/// Loads at once, so parse or I/O exceptions propagate out of the constructor.
	/// </summary>
	public TUserSettings(string aFileName) : base()
	{
		FFileName = aFileName;
		LoadConfigFile(FFileName);
	}
	
	/// <summary>
	/// aKeyName is an XPath expression and only the first matching node is read. A missing node or
	/// attribute returns aDefaultValue.
	/// </summary>
	public string GetValue(string aKeyName, string aAttrName, string aDefaultValue)
	{
		System.Xml.XmlNode node;
		node = FXmlDoc.SelectSingleNode(aKeyName);
		if ((node != null) && (node.Attributes[aAttrName] != null)) {
			return node.Attributes[aAttrName].Value;
		}
		else {
			return aDefaultValue;
		}
	}
	
	/// <summary>
	/// The attribute text goes through Convert.ToInt32. For example, "42" gives 42. Text such as
	/// "4x", an empty string or a value beyond int range throws, and the catch returns the default.
	/// </summary>
	public int GetValue(string aKeyName, string aAttrName, int aDefaultValue)
	{
		System.Xml.XmlNode node;
		int i;
		node = FXmlDoc.SelectSingleNode(aKeyName);
		i = aDefaultValue;
		if ((node != null) && (node.Attributes[aAttrName] != null)) {
			string s = node.Attributes[aAttrName].Value;
			try {
				i = System.Convert.ToInt32(s);
			}
			catch (System.Exception) {
				i = aDefaultValue;
			}
		}
		return i;
	}
	
	/// <summary>
	/// Compared after ToLower, so "Yes", "TRUE", "On" and "1" all give true. Any other present
	/// value, such as "no", "2" or empty text, gives false rather than the default, which applies
	/// only when the node or attribute is missing.
	/// </summary>
	public bool GetValue(string aKeyName, string aAttrName, bool aDefaultValue)
	{
		System.Xml.XmlNode node;
		bool b;
		node = FXmlDoc.SelectSingleNode(aKeyName);
		b = aDefaultValue;
		if ((node != null) && (node.Attributes[aAttrName] != null)) {
			string s = node.Attributes[aAttrName].Value.ToLower();
			b = string.CompareOrdinal(s, "yes") == 0 || string.CompareOrdinal(s, "true") == 0
						|| string.CompareOrdinal(s, "on") == 0 || string.CompareOrdinal(s, "1") == 0;
		}
		return b;
	}

	/// <summary>
	/// Finds the section declaration, locates its element, loads the handler's assembly and builds
	/// the result from a copy of the element. It returns null when the section is not declared.
	/// </summary>
	public object GetConfig(string aSectionName)
	{
		object o = null;
		System.Xml.XmlNode node;
		string fullsectionname;
		bool sectionpresent;
		System.Reflection.Assembly a;
		object handler;
		System.Configuration.IConfigurationSectionHandler iconfinterface;
		
		string thetype;
		string theassembly;
		
		GetSectionInfo(aSectionName, out sectionpresent, out thetype, out theassembly);
		if (sectionpresent) {
			// Names starting with "configuration", "/configuration" or "//" are used as XPath as
			// given. Otherwise "mySection" becomes "/configuration/mySection". The declaration
			// lookup above still uses the raw name as the name attribute.
			if (aSectionName.ToLower().StartsWith("configuration") || aSectionName.ToLower().StartsWith("/configuration")
									|| aSectionName.ToLower().StartsWith("//"))
				fullsectionname = aSectionName;
			else fullsectionname = "/configuration/" + aSectionName;
			
			node = FXmlDoc.SelectSingleNode(fullsectionname);
			// The section is declared but its element is missing.
			if (node == null) throw new EConfigurationSection("Cannot find the config section: " + aSectionName);
			
			// "system" is matched case-insensitively. Any other name goes to Assembly.Load, which
			// throws on its own when the assembly cannot be found.
			if (string.CompareOrdinal(theassembly.ToLower(), "system") != 0) 
				a = System.Reflection.Assembly.Load(theassembly);
			else a = System.Reflection.Assembly.GetAssembly(typeof(System.Configuration.ConfigurationSettings));
			
			if (a == null) throw new EConfigurationSectionHandlerAssembly("Cannot load the section handler assembly: " + theassembly);
			
			// Any type name containing "namevaluesectionhandler", in any case, is handled locally
			// without creating the handler. The assembly still has to load first.
			if (thetype.ToLower().IndexOf("namevaluesectionhandler") >= 0) o = HandleNameValueSection(node);
			else {
				
				// Assembly.CreateInstance returns null when no type of that name exists in the
				// assembly.
				handler = a.CreateInstance(thetype);
				if (handler == null) throw new EConfigurationSectionHandler("Cannot instantiate the section handler: " + thetype);
				
				iconfinterface = handler as System.Configuration.IConfigurationSectionHandler;
				if (iconfinterface == null) throw new EConfigurationSectionHandlerInterface("Cannot get the IConfigurationSectionHandler interface: " + thetype);

				// Passes a clone of the element so the handler works on a copy, not on FXmlDoc's
				// node. Parent and context are null.
				o = iconfinterface.Create(null, null, node.Clone());
			}
		}
		return o;
	}

	/// <summary>
	/// Parses the file, then rebuilds the appSettings collection and both name lists. On any
	/// exception the document, validity and file name are reset before the exception is rethrown.
	/// </summary>
	public void  LoadConfigFile(string aFileName)
	{
		FXmlDoc = new System.Xml.XmlDocument();
		try {
			// FFileName is assigned only after Load succeeds, so a file that fails to parse never
			// becomes the current name.
			FXmlDoc.Load(aFileName);
			FFileName = aFileName;
			FFileValid = true;
			
			int i;
			int last;
			System.Xml.XmlNodeList nodelist;
			
			System.Xml.XmlNode node = 
                            FXmlDoc.SelectSingleNode("/configuration/appSettings");
			if (node != null) {
				// appSettings goes through the framework's NameValueSectionHandler, not
				// HandleNameValueSection, and gets a clone of the element.
				System.Configuration.IConfigurationSectionHandler ncfh = new NameValueSectionHandler();
				FAppSettings = (NameValueCollection) ncfh.Create(null, null, node.Clone());
			}
			
			FAllSections = new System.Collections.ArrayList();
			System.Xml.XmlNode node2 = FXmlDoc.SelectSingleNode("/configuration");
			last = node2.ChildNodes.Count - 1;
			i = 0;
			if (last >= i) {
				do {
					// Uses node names, so every child of /configuration is listed, whatever its
					// kind.
					FAllSections.Add(node2.ChildNodes[i].Name);
					++i;
				} while(i != last + 1);
			}
			
			FConfigSections = new System.Collections.ArrayList();
			
			// Each matched section element is expected to carry a name attribute, which is read
			// directly.
			nodelist = FXmlDoc.SelectNodes("/configuration/configSections/section");
			last = nodelist.Count - 1;
			i = 0;
			if (last >= i) {
				do {
					FConfigSections.Add(nodelist[i].Attributes["name"].Value);
					++i;
				} while(i != last + 1);
			}
		}
		catch (System.Exception e) {
			FXmlDoc = null;
			FFileValid = false;
			FFileName = "";
			throw e;
		}
	}

	/// <summary>
	/// FXmlDoc is cleared before the existence check, so when the file is missing no document
	/// remains loaded and FileNotFoundException is thrown.
	/// </summary>
	public void  ReloadCurrentFile()
	{
		FXmlDoc = null;
		FFileValid = System.IO.File.Exists(FFileName);
		if (FFileValid) LoadConfigFile(FFileName);
		else throw new System.IO.FileNotFoundException("Could not find specified config file: ", FFileName);
	}

	/// <summary>
	/// Writes back to FFileName. After the default constructor that name is empty, so
	/// SaveConfigFileAs throws EConfigurationFileName.
	/// </summary>
	public void  SaveConfigFile()
	{
		SaveConfigFileAs(FFileName);
	}
	
	/// <summary>
	/// The checks run in order: a missing document throws EConfigurationNotLoaded before the name
	/// is examined, then a null or empty name throws EConfigurationFileName.
	/// </summary>
	public void  SaveConfigFileAs(string aFileName)
	{
		if (FXmlDoc == null) throw new EConfigurationNotLoaded("No config data loaded");
		if ((aFileName != null) && (aFileName.Length != 0)) FXmlDoc.Save(aFileName);
		else throw new EConfigurationFileName("No name for the config file specified");
	}


	
	/// <summary>
	/// Free and the members below forward to TObjectHelper, as in the other classes.
	/// </summary>
	public void  Free()
	{
		Borland.Delphi.System.TObjectHelper.Free(this);
	}
	
	public Borland.Delphi.System.TClass ClassType()
	{
		return Borland.Delphi.System.TObjectHelper.ClassType(this);
	}
	
	public static string ClassName(Meta Self)
	{
		return Borland.Delphi.System.TObjectHelper.ClassName(Self);
	}
	
	public static bool ClassNameIs(Meta Self, string Name)
	{
		return Borland.Delphi.System.TObjectHelper.ClassNameIs(Self, Name);
	}
	
	public static Borland.Delphi.System.TClass ClassParent(Meta Self)
	{
		return Borland.Delphi.System.TObjectHelper.ClassParent(Self);
	}
	
	public static System.Type ClassInfo(Meta Self)
	{
		return Borland.Delphi.System.TObjectHelper.ClassInfo(Self);
	}
	
	public static bool InheritsFrom(Meta Self, Borland.Delphi.System.TClass AClass)
	{
		return Borland.Delphi.System.TObjectHelper.InheritsFrom(Self, AClass);
	}
	
	public static System.Reflection.MemberInfo MethodAddress(Meta Self, string AName)
	{
		return Borland.Delphi.System.TObjectHelper.MethodAddress(Self, AName);
	}
	
	public static string MethodName(Meta Self, System.Reflection.MemberInfo ACode)
	{
		return Borland.Delphi.System.TObjectHelper.MethodName(Self, ACode);
	}
	
	public object FieldAddress(string AName)
	{
		return Borland.Delphi.System.TObjectHelper.FieldAddress(this, AName);
	}
	
	public void  Dispatch(ref System.Object Message)
	{
		Borland.Delphi.System.TObjectHelper.Dispatch(this, ref Message);
	}


	/// <summary>
	/// Class-reference object for TUserSettings. Its two Create overloads match the two
	/// constructors, so code holding a class reference can build either kind.
	/// </summary>
	[System.CLSCompliant(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class Meta : Borland.Delphi.System.TClass {
	    internal static Meta Instance;

	    public Meta () : base()
	    {
	        FInstanceTypeHandle = typeof(TUserSettings).TypeHandle;
	    }
	    
	    static Meta ()
	    {
	        Instance = new TUserSettings.Meta();
	        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TUserSettings).TypeHandle);
	    }
		
		public virtual object Create() {
			return new TUserSettings();
		}
		
		public virtual object Create(string aFileName) {
			return new TUserSettings(aFileName);
		}
	}
	
	/// <summary>
	/// Forces unit initialization before TUserSettings is used.
	/// </summary>
	static TUserSettings()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle);
	}
	
}

////////////////////////////////////////////////////////////////////////////////
//
//  Custom exceptions
//
////////////////////////////////////////////////////////////////////////////////
public class EConfigurationSection : ConfigurationException {
	/// <summary>
	/// Each exception class below passes its arguments unchanged to the matching
	/// ConfigurationException constructor. The static constructor forces unit initialization.
	/// </summary>
	static EConfigurationSection()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle);
	}
	
	public EConfigurationSection() : base()
	{
	}

	/// <summary>
	/// GetConfig throws this type when a declared section has no matching element.
	/// </summary>
	public EConfigurationSection(String message) : base(message)
	{
	}

	public EConfigurationSection(String message, System.Exception inner) : base(message, inner)
	{
	}

	public EConfigurationSection(String message, XmlNode node) : base(message, node)
	{
	}

	public EConfigurationSection(String message, System.Exception inner, XmlNode node) : base(message, inner, node)
	{
	}

	public EConfigurationSection(String message, String filename, int line) : base(message, filename, line)
	{
	}

	public EConfigurationSection(String message, System.Exception inner, String filename, int line) : base(message, inner, filename, line)
	{
	}
}

/// <summary>
/// GetConfig throws this when loading the handler assembly yields null.
/// </summary>
public class EConfigurationSectionHandlerAssembly : ConfigurationException {
	static EConfigurationSectionHandlerAssembly()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle);
	}

	public EConfigurationSectionHandlerAssembly() : base()
	{
	}

	public EConfigurationSectionHandlerAssembly(String message) : base(message)
	{
	}

	public EConfigurationSectionHandlerAssembly(String message, System.Exception inner) : base(message, inner)
	{
	}

	public EConfigurationSectionHandlerAssembly(String message, XmlNode node) : base(message, node)
	{
	}

	public EConfigurationSectionHandlerAssembly(String message, System.Exception inner, XmlNode node) : base(message, inner, node)
	{
	}

	public EConfigurationSectionHandlerAssembly(String message, String filename, int line) : base(message, filename, line)
	{
	}

	public EConfigurationSectionHandlerAssembly(String message, System.Exception inner, String filename, int line) : base(message, inner, filename, line)
	{
	}
}

/// <summary>
/// GetConfig throws this when CreateInstance finds no type with the declared name.
/// </summary>
public class EConfigurationSectionHandler : ConfigurationException {
	static EConfigurationSectionHandler()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle);
	}
	
	public EConfigurationSectionHandler() : base()
	{
	}

	public EConfigurationSectionHandler(String message) : base(message)
	{
	}

	public EConfigurationSectionHandler(String message, System.Exception inner) : base(message, inner)
	{
	}

	public EConfigurationSectionHandler(String message, XmlNode node) : base(message, node)
	{
	}

	public EConfigurationSectionHandler(String message, System.Exception inner, XmlNode node) : base(message, inner, node)
	{
	}

	public EConfigurationSectionHandler(String message, String filename, int line) : base(message, filename, line)
	{
	}

	public EConfigurationSectionHandler(String message, System.Exception inner, String filename, int line) : base(message, inner, filename, line)
	{
	}
}

/// <summary>
/// GetConfig throws this when the created handler does not implement IConfigurationSectionHandler.
/// </summary>
public class EConfigurationSectionHandlerInterface : ConfigurationException {
	static EConfigurationSectionHandlerInterface()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle);
	}

	public EConfigurationSectionHandlerInterface() : base()
	{
	}

	public EConfigurationSectionHandlerInterface(String message) : base(message)
	{
	}

	public EConfigurationSectionHandlerInterface(String message, System.Exception inner) : base(message, inner)
	{
	}

	public EConfigurationSectionHandlerInterface(String message, XmlNode node) : base(message, node)
	{
	}

	public EConfigurationSectionHandlerInterface(String message, System.Exception inner, XmlNode node) : base(message, inner, node)
	{
	}

	public EConfigurationSectionHandlerInterface(String message, String filename, int line) : base(message, filename, line)
	{
	}

	public EConfigurationSectionHandlerInterface(String message, System.Exception inner, String filename, int line) : base(message, inner, filename, line)
	{
	}
}

/// <summary>
/// SaveConfigFileAs throws this when no document is loaded.
/// </summary>
public class EConfigurationNotLoaded : ConfigurationException {
	static EConfigurationNotLoaded()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle);
	}

	public EConfigurationNotLoaded() : base()
	{
	}

	public EConfigurationNotLoaded(String message) : base(message)
	{
	}

	public EConfigurationNotLoaded(String message, System.Exception inner) : base(message, inner)
	{
	}

	public EConfigurationNotLoaded(String message, XmlNode node) : base(message, node)
	{
	}

	public EConfigurationNotLoaded(String message, System.Exception inner, XmlNode node) : base(message, inner, node)
	{
	}

	public EConfigurationNotLoaded(String message, String filename, int line) : base(message, filename, line)
	{
	}

	public EConfigurationNotLoaded(String message, System.Exception inner, String filename, int line) : base(message, inner, filename, line)
	{
	}
}

/// <summary>
/// SaveConfigFileAs throws this for a null or empty file name.
/// </summary>
public class EConfigurationFileName : ConfigurationException {
	static EConfigurationFileName()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle);
	}

	public EConfigurationFileName() : base()
	{
	}

	public EConfigurationFileName(String message) : base(message)
	{
	}

	public EConfigurationFileName(String message, System.Exception inner) : base(message, inner)
	{
	}

	public EConfigurationFileName(String message, XmlNode node) : base(message, node)
	{
	}

	public EConfigurationFileName(String message, System.Exception inner, XmlNode node) : base(message, inner, node)
	{
	}

	public EConfigurationFileName(String message, String filename, int line) : base(message, filename, line)
	{
	}

	public EConfigurationFileName(String message, System.Exception inner, String filename, int line) : base(message, inner, filename, line)
	{
	}
}

/// <summary>
/// The namespace's initialization point. The static constructor runs the runtime library's unit
/// first, then Settings.
/// </summary>
public class Unit {
static Unit()
{
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.System.Unit).TypeHandle);
	Settings();
}

/// <summary>
/// Initialization body, called once from the static constructor. It does nothing.
/// </summary>
public static void  Settings()
{
}
}
}
namespace Options
{
/// <summary>
/// The order of the RunClassConstructor calls makes the runtime library and Commons.Settings
/// initialize before Options runs.
/// </summary>
public class Unit {
static Unit()
{
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.System.Unit).TypeHandle);
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Commons.Settings.Unit).TypeHandle);
	Options();
}

public static void  Options()
{
}
}
}
namespace IDEPlugin
{
/// <summary>
/// Initializes the runtime library, Commons.Settings and then Options before IDEPlugin's own body
/// runs.
/// </summary>
public class Unit {
static Unit()
{
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.System.Unit).TypeHandle);
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Commons.Settings.Unit).TypeHandle);
	System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Options.Unit).TypeHandle);
	IDEPlugin();
}

/// <summary>
/// Initialization body, called once from the static constructor. It does nothing.
/// </summary>
public static void  IDEPlugin()
{
}
}
}
