using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Borland.Studio.ToolsAPI;
using IDEPlugin;
using Options;
using Xunit;

namespace Tests {
	// Runs the add-in as the IDE does: IDERegister, then the IDE stand-in's file, selection and
	// menu items.
	public class AddInTests : IDisposable {
		static readonly string[] Lines = {"unit Sample;", "interface", "uses Windows, Baz,", "  Foo.Bar.T;", "implementation", "uses System.T, Classes, Foo.Bar, Foo.Bar.T;", "end."};
		static readonly string Original = string.Join("\n", Lines) + "\n";

		readonly string UnitFolder = OptionsLoadTests.MakeUnitFolder();
		readonly string FileName = Path.GetTempFileName();
		TSourceEditor Editor;

		public void Dispose() {
			BorlandIDE.Shutdown();
			File.Delete(OptionsLoadTests.OptionsFile);
			File.Delete(FileName);
			Directory.Delete(UnitFolder, true);
		}

		// Options whose folder knows Foo.Bar and Baz, or none when Units is false.
		TOptions NewOptions(bool Units) {
			TOptions Options = new TOptions();
			// An empty path leaves no known units, which the tests expect to disable
			// UsesTOptionItem and put the menu in plain mode.
			Options.PrefixUnitPath = Units ? UnitFolder : "";
			return Options;
		}

		static void Register(TOptions Options) {
			Options.StoreTo(OptionsLoadTests.OptionsFile);
			TIDEPlugin.IDERegister();
		}

		void Open() {
			File.WriteAllText(FileName, Original);
			Editor = BorlandIDE.OpenFile(FileName);
		}

		void Start(TOptions Options) {
			Register(Options);
			Open();
		}

		static TMenuItem Item(string Name) {
			return BorlandIDE.MainMenuService.FindMenuItem(Name);
		}

		// Selects whole lines, counted from 1, and picks the menu item.
		void Run(string ItemName, int FirstLine, int LastLine) {
			Editor.BlockStart = new OTACharPos { Line = FirstLine };
			Editor.BlockAfter = new OTACharPos { Line = LastLine + 1 };
			Item(ItemName).Execute();
		}

		// The unit with lines First..Last replaced by a reformatted uses clause.
		static string UnitWith(int First, int Last, params string[] Units) {
			// UnitWith(3, 4, ...) removes list indices 2 and 3 and inserts the uses block at index
			// 2, each unit on its own line after a two-space indent.
			List<string> Result = new List<string>(Lines);
			Result.RemoveRange(First - 1, Last - First + 1);
			Result.Insert(First - 1, "uses\n  " + string.Join(",\n  ", Units) + ";");
			return string.Join("\n", Result) + "\n";
		}

		static void AssertPrefixMode(bool On) {
			Assert.Equal(On, Item("UsesTOptionItem").Checked);
			Assert.Equal(On, Item("UsesRemoveNonTOptionItem").Visible);
			Assert.Equal(!On, Item("UsesReformatItem").Visible);
			Assert.Equal(On, Item("UsesInterfaceItem").Visible);
			Assert.Equal(On, Item("UsesImplementationItem").Visible);
		}

		[Fact]
		public void RegistrationAddsItemsFromOptionsAndWizard() {
			TOptions Options = NewOptions(true);
			Options.RemoveUnprefixedDefault = true;
			Start(Options);
			Assert.Equal(7, BorlandIDE.MainMenuService.Items.Count);
			Assert.True(Item("UsesTOptionItem").Enabled);
			Assert.True(Item("UsesRemoveNonTOptionItem").Checked);
			AssertPrefixMode(true);
			Assert.Equal("TIDEPlugin.PUses.TShutdownWizard", Assert.Single(BorlandIDE.WizardService.Wizards.Values).IDString);
		}

		[Fact]
		public void ReformatUsesInPlainMode() {
			Start(NewOptions(false));
			Assert.False(Item("UsesTOptionItem").Enabled);
			AssertPrefixMode(false);
			Run("UsesReformatItem", 3, 4);
			Assert.Equal(UnitWith(3, 4, "Baz", "Foo.Bar", "Windows"), Editor.Text);
			Run("UsesReformatItem", 8, 8);
			Assert.EndsWith("implementation\nuses\n  Classes,\n  Foo.Bar;\nend.\n", Editor.Text);
			Assert.True(Editor.Modified);
			// Tabs and line breaks separate the keyword and units too.
			Editor.Text = "uses\n\tWindows,\n\tBaz;\n";
			Run("UsesReformatItem", 1, 3);
			Assert.Equal("uses\n  Baz,\n  Windows;\n", Editor.Text);
		}

		[Fact]
		public void ReformatInterfaceUsesInsertsPrefixedUnits() {
			Start(NewOptions(true));
			Run("UsesInterfaceItem", 3, 4);
			// Baz and Foo.Bar are known in the unit folder, so their .T units are expected
			// alongside them; Windows is not known and gets none.
			Assert.Equal(UnitWith(3, 4, "Baz", "Baz.T", "Foo.Bar", "Foo.Bar.T", "System.T", "Windows"), Editor.Text);
		}

		[Fact]
		public void ReformatImplementationUsesRemovesSystemT() {
			Start(NewOptions(true));
			Run("UsesImplementationItem", 6, 6);
			Assert.Equal(UnitWith(6, 6, "Classes", "Foo.Bar", "Foo.Bar.T"), Editor.Text);
		}

		[Fact]
		public void NonPrefixUnitsRemovalToggles() {
			Start(NewOptions(true));
			Item("UsesRemoveNonTOptionItem").Execute();
			Assert.True(Item("UsesRemoveNonTOptionItem").Checked);
			Run("UsesInterfaceItem", 3, 4);
			// With removal on, the known unprefixed Baz and Foo.Bar are expected to go while the
			// unknown Windows stays.
			Assert.Equal(UnitWith(3, 4, "Baz.T", "Foo.Bar.T", "System.T", "Windows"), Editor.Text);
			Item("UsesRemoveNonTOptionItem").Execute();
			Assert.False(Item("UsesRemoveNonTOptionItem").Checked);
		}

		[Fact]
		public void PrefixUnitsInsertionTogglesWhichItemsShow() {
			Start(NewOptions(true));
			Item("UsesTOptionItem").Execute();
			AssertPrefixMode(false);
			Item("UsesTOptionItem").Execute();
			AssertPrefixMode(true);
		}

		[Fact]
		public void ReloadOptionsTakesChangedFile() {
			Start(NewOptions(true));
			TOptions Options = NewOptions(false);
			Options.Indent = 4;
			Options.StoreTo(OptionsLoadTests.OptionsFile);
			Item("UsesReloadItem").Execute();
			Assert.False(Item("UsesTOptionItem").Enabled);
			AssertPrefixMode(false);
			Run("UsesReformatItem", 6, 6);
			Assert.EndsWith("implementation\nuses\n    Classes,\n    Foo.Bar;\nend.\n", Editor.Text);
		}

		static TOptions ShortcutOptions() {
			TOptions Options = new TOptions();
			Options.ItemInterfaceShortcut = Keys.Control | Keys.Shift | Keys.U;
			Options.ItemImplementationShortcut = Keys.Alt | Keys.I;
			return Options;
		}

		[Fact]
		public void FileOpenedSetsShortcutsFromOptions() {
			Register(ShortcutOptions());
			Assert.Equal(0, Item("UsesInterfaceItem").Shortcut);
			Open();
			Assert.Equal(0x6055, Item("UsesInterfaceItem").Shortcut);
			Assert.Equal(0x8049, Item("UsesImplementationItem").Shortcut);
			Assert.Equal(0x8049, Item("UsesReformatItem").Shortcut);
			Assert.Equal(0, Item("UsesRemoveNonTOptionItem").Shortcut);
		}

		[Fact]
		public void ShutdownRemovesItemsHandlerAndWizard() {
			Start(ShortcutOptions());
			TMenuItem Interface = Item("UsesInterfaceItem");
			BorlandIDE.Shutdown();
			Assert.Empty(BorlandIDE.MainMenuService.Items);
			Assert.Empty(BorlandIDE.WizardService.Wizards);
			Interface.Shortcut = 0;
			BorlandIDE.Service.Notify(OTAFileNotification.ofnFileOpened);
			Assert.Equal(0, Interface.Shortcut);
		}

		[Fact]
		public void RefusedSelectionsLeaveTextUnchanged() {
			Start(NewOptions(true));
			Editor.EditViewCount = 2;
			// Two edit views make the item throw; a column block and a last line before the first
			// are refused quietly, all leaving the text and Modified flag as they were.
			Exception Error = Assert.Throws<Exception>(() => Run("UsesInterfaceItem", 3, 4));
			Assert.Equal("Too many views open, please close all but one", Error.Message);
			Editor.EditViewCount = 1;

			Editor.BlockType = OTABlockType.btColumn;
			Run("UsesInterfaceItem", 3, 4);
			Editor.BlockType = OTABlockType.btNonInclusive;
			Run("UsesInterfaceItem", 3, 2);
			Assert.Equal(Original, Editor.Text);
			Assert.False(Editor.Modified);
		}
	}
}
