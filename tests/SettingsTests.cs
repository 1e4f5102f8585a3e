using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Options;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
	public class SettingsTests {
		static TOptions SampleOptions() {
			TOptions Options = new TOptions();
			Options.ClassPrefix = "X";
			Options.Indent = 5;
			Options.AddPrefixDefault = false;
			Options.PrefixUnitPath = "/units";
			Options.ItemInterfaceShortcut = Keys.Control | Keys.U;
			return Options;
		}

		/// <summary>
		/// NotSame makes sure LoadFrom or Clone built a new object rather than handing back the one
		/// stored.
		/// </summary>
		static void AssertSame(TOptions Expected, object Actual) {
			TOptions Options = Assert.IsType<TOptions>(Actual);
			Assert.NotSame(Expected, Options);
			Assert.Equal(Expected.ClassPrefix, Options.ClassPrefix);
			Assert.Equal(Expected.Indent, Options.Indent);
			Assert.Equal(Expected.AddPrefixDefault, Options.AddPrefixDefault);
			Assert.Equal(Expected.PrefixUnitPath, Options.PrefixUnitPath);
			Assert.Equal(Expected.ItemInterfaceShortcut, Options.ItemInterfaceShortcut);
		}

		[Fact]
		public void StoredOptionsLoadBackFromFileStreamAndXml() {
			TOptions Options = SampleOptions();
			string FileName = Path.GetTempFileName();
			Options.StoreTo(FileName);
			AssertSame(Options, TOptions.LoadFrom(TOptions.OptionsClass.Instance, FileName));
			File.Delete(FileName);

			MemoryStream Stream = new MemoryStream();
			Options.StoreTo(Stream);
			// Writing leaves the stream at its end, so it is rewound for LoadFrom to read from the
			// start.
			Stream.Position = 0;
			AssertSame(Options, TOptions.LoadFrom(TOptions.OptionsClass.Instance, Stream));

			XmlDocument Document = new XmlDocument();
			// The document already has a root before StoreTo, and the stored values must still
			// load back from both the document and its root element.
			Document.LoadXml("<old/>");
			Options.StoreTo(Document);
			AssertSame(Options, TOptions.LoadFrom(TOptions.OptionsClass.Instance, Document));
			AssertSame(Options, TOptions.LoadFrom(TOptions.OptionsClass.Instance, Document.DocumentElement));
		}

		[Fact]
		public void CloneIsEqualAndSeparate() {
			TOptions Options = SampleOptions();
			TOptions Clone = (TOptions)Options.Clone();
			AssertSame(Options, Clone);
			Clone.Indent = 1;
			Assert.Equal(5, Options.Indent);
		}
	}
}
