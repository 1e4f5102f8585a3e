/*
 * Checks TOptions.Load, which reads the options file beside the TOptions assembly and scans the
 * stored unit folder for known namespaces. One test loads stored values; the other expects
 * defaults when the file is missing or unparsable.
 */
using System;
using System.IO;
using System.Linq;
using Options;
using Xunit;

namespace Tests {
	public class OptionsLoadTests : IDisposable {
		// TOptions.Load reads this file next to the assembly.
		public static readonly string OptionsFile = Path.Combine(Path.GetDirectoryName(typeof(TOptions).Assembly.Location), "PUses.xml");

		// A folder of prefixed units: Foo.Bar and Baz are known, System.T and Plain are not.
		public static string MakeUnitFolder() {
			string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Folder);
			// Foo.Bar.T.pas and Baz.t.pas are expected to yield FOO.BAR and BAZ, upper-cased,
			// while System.T.pas and Plain.pas add nothing.
			foreach (string Name in new[] {"Foo.Bar.T.pas", "Baz.t.pas", "System.T.pas", "Plain.pas"})
				File.WriteAllText(Path.Combine(Folder, Name), "");
			return Folder;
		}

		public void Dispose() {
			File.Delete(OptionsFile);
		}

		[Fact]
		public void LoadReadsOptionsFileAndKnownUnits() {
			TOptions Stored = new TOptions();
			Stored.ClassPrefix = "t";
			Stored.Indent = 3;
			Stored.PrefixUnitPath = MakeUnitFolder();
			Stored.StoreTo(OptionsFile);

			TOptions Options = TOptions.Load(TOptions.OptionsClass.Instance);
			// ClassPrefix "t" is expected to come out as the postfix ".T", and Indent 3 as three
			// spaces.
			Assert.Equal(".T", Options.UnitPostfix);
			Assert.Equal("   ", Options.UsesIndent);
			Assert.Equal(new[] {"BAZ", "FOO.BAR"}, Options.KnownNamespaceHash.Keys.Cast<string>().OrderBy(Key => Key));
			Assert.True(Options.AddPrefixDefault);
			Directory.Delete(Stored.PrefixUnitPath, true);
		}

		[Fact]
		public void MissingOrBrokenFileGivesDefaults() {
			File.Delete(OptionsFile);
			// The null pass leaves the file deleted, covering the missing case; the second pass
			// covers text that is not XML.
			foreach (string Content in new[] {null, "not xml"}) {
				if (Content != null) File.WriteAllText(OptionsFile, Content);
				TOptions Options = TOptions.Load(TOptions.OptionsClass.Instance);
				Assert.Equal(".T", Options.UnitPostfix);
				Assert.Equal("  ", Options.UsesIndent);
				Assert.Empty(Options.KnownNamespaceHash);
				Assert.False(Options.AddPrefixDefault);
			}
		}
	}
}
