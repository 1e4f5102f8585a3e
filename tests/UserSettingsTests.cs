/*
 * Tests TUserSettings over a config file written fresh for each test, since xUnit builds one
 * instance per test. They cover appSettings and section lists, typed GetValue with defaults,
 * GetConfig through declared handlers including one that builds TOptions, the exceptions for
 * broken sections, and saving and reloading.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using Commons.Settings;
using Options;
using Xunit;

namespace Tests {
	// A section handler of the kind the settings unit is meant for: the section is a stored TOptions.
	public class TOptionsSectionHandler : TSettingsSectionHandler {
		public override object Create(object Parent, object ConfigContext, XmlNode Section) {
			return CreateForClass(TOptions.OptionsClass.Instance, Parent, ConfigContext, Section);
		}
	}

	public class UserSettingsTests : IDisposable {
		/// <summary>
		/// Both appSettings and names add a key that clear then drops, add two more and remove the
		/// first, leaving only b and y. Of the declared sections, absent has no element, unknown
		/// names a type that does not exist and nohandler a type that is no section handler.
		/// </summary>
		const string Config = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""names"" type=""System.Configuration.NameValueSectionHandler, System, Version=4.0.0.0"" />
    <section name=""TOptions"" type=""Tests.TOptionsSectionHandler, Tests"" />
    <section name=""absent"" type=""System.Configuration.NameValueSectionHandler"" />
    <section name=""unknown"" type=""Tests.NoSuchHandler, Tests"" />
    <section name=""nohandler"" type=""System.Text.StringBuilder, mscorlib"" />
  </configSections>
  <appSettings><add key=""gone"" value=""0"" /><clear /><add key=""a"" value=""1"" /><add key=""b"" value=""2"" /><remove key=""a"" /></appSettings>
  <names><add key=""gone"" value=""0"" /><clear /><add key=""x"" value=""1"" /><add key=""y"" value=""2"" /><remove key=""x"" /></names>
  <TOptions><ClassPrefix>X</ClassPrefix><Indent>4</Indent></TOptions>
  <unknown /><nohandler />
  <values text=""abc"" int=""12"" big=""99999999999"" yes=""YES"" true=""True"" on=""on"" one=""1"" no=""no"" empty="""" />
</configuration>";

		readonly string FileName = Path.GetTempFileName();
		readonly TUserSettings Settings;

		public UserSettingsTests() {
			File.WriteAllText(FileName, Config);
			Settings = new TUserSettings(FileName);
		}

		public void Dispose() {
			File.Delete(FileName);
		}

		[Fact]
		public void AppSettingsAndSectionLists() {
			Assert.True(Settings.Valid);
			Assert.Equal(new[] {"b"}, Settings.AppSettings.AllKeys);
			Assert.Equal("2", Settings.AppSettings["b"]);
			// AllSections lists every child of configuration in document order, configSections
			// included; ConfigSections lists the declared names, including absent.
			Assert.Equal(new object[] {"configSections", "appSettings", "names", "TOptions", "unknown", "nohandler", "values"}, Settings.AllSections.ToArray());
			Assert.Equal(new object[] {"names", "TOptions", "absent", "unknown", "nohandler"}, Settings.ConfigSections.ToArray());
		}

		[Fact]
		public void GetValueFormsFallBackToTheirDefaults() {
			Assert.Equal("abc", Settings.GetValue("/configuration/values", "text", "def"));
			Assert.Equal("def", Settings.GetValue("/configuration/values", "missing", "def"));
			Assert.Equal("def", Settings.GetValue("/configuration/nowhere", "text", "def"));

			Assert.Equal(12, Settings.GetValue("/configuration/values", "int", 7));
			Assert.Equal(7, Settings.GetValue("/configuration/values", "text", 7));
			// 99999999999 is beyond the int range, so, like a non-number, it gives the default.
			Assert.Equal(7, Settings.GetValue("/configuration/values", "big", 7));
			Assert.Equal(7, Settings.GetValue("/configuration/values", "missing", 7));

			foreach (string Name in new[] {"yes", "true", "on", "one"})
				Assert.True(Settings.GetValue("/configuration/values", Name, false));
			Assert.False(Settings.GetValue("/configuration/values", "no", true));
			// An empty value is expected to give false rather than the default, which only a
			// missing attribute gets.
			Assert.False(Settings.GetValue("/configuration/values", "empty", true));
			Assert.True(Settings.GetValue("/configuration/values", "missing", true));
		}

		[Fact]
		public void GetConfigBuildsDeclaredSections() {
			NameValueCollection Names = Assert.IsType<NameValueCollection>(Settings.GetConfig("names"));
			Assert.Equal(new[] {"y"}, Names.AllKeys);
			TOptions Options = Assert.IsType<TOptions>(Settings.GetConfig("TOptions"));
			Assert.Equal("X", Options.ClassPrefix);
			Assert.Equal(4, Options.Indent);
			// values has no declaration, so GetConfig gives null instead of throwing.
			Assert.Null(Settings.GetConfig("values"));
		}

		[Fact]
		public void GetConfigRefusesBrokenSections() {
			Assert.Throws<EConfigurationSection>(() => Settings.GetConfig("absent"));
			Assert.Throws<EConfigurationSectionHandler>(() => Settings.GetConfig("unknown"));
			Assert.Throws<EConfigurationSectionHandlerInterface>(() => Settings.GetConfig("nohandler"));
		}

		[Fact]
		public void SaveAsAndReloadRoundTrip() {
			string Copy = Path.GetTempFileName();
			Settings.SaveConfigFileAs(Copy);
			Assert.Equal("2", new TUserSettings(Copy).AppSettings["b"]);
			File.Delete(Copy);

			File.WriteAllText(FileName, Config.Replace("\"2\"", "\"3\""));
			Settings.ReloadCurrentFile();
			Assert.Equal("3", Settings.AppSettings["b"]);

			// A TUserSettings built without a file has nothing loaded, so saving throws before the
			// file name is looked at.
			Assert.Throws<EConfigurationNotLoaded>(() => new TUserSettings().SaveConfigFileAs(Copy));
			Assert.Throws<EConfigurationFileName>(() => Settings.SaveConfigFileAs(""));
			// With the file gone, reloading throws and leaves the settings invalid; the later
			// delete in Dispose finds nothing to remove, which File.Delete allows.
			File.Delete(FileName);
			Assert.Throws<FileNotFoundException>(() => Settings.ReloadCurrentFile());
			Assert.False(Settings.Valid);
		}
	}
}
