// Plays the IDE's part for the add-in: loads it, opens a file, selects whole lines, picks menu
// items, prints the text and the menu, then shuts the IDE down.
using System;
using Borland.Studio.ToolsAPI;
using IDEPlugin;

namespace Example {
	static class Program {
		static int Main(string[] Args) {
			if (Args.Length < 3) {
				Console.Error.WriteLine("usage: Example.exe FILE FIRSTLINE LASTLINE [MENUITEM ...]");
				return 2;
			}
			TIDEPlugin.IDERegister();
			TSourceEditor Editor = BorlandIDE.OpenFile(Args[0]);
			Editor.BlockStart = new OTACharPos { Line = int.Parse(Args[1]) };
			Editor.BlockAfter = new OTACharPos { Line = int.Parse(Args[2]) + 1 };

			for (int i = 3; i < Args.Length; i++) {
				TMenuItem Item = BorlandIDE.MainMenuService.FindMenuItem(Args[i]);
				if (Item == null) {
					Console.WriteLine("No menu item " + Args[i]);
					continue;
				}
				try {
					Item.Execute();
				} catch (Exception e) {
					Console.WriteLine(Item.Caption + ": " + e.Message);
				}
			}

			Console.Write(Editor.Text);
			Console.WriteLine();
			foreach (TMenuItem Item in BorlandIDE.MainMenuService.Items)
				Console.WriteLine("{0,-26} {1,-32} Visible={2} Checked={3} Enabled={4} Shortcut=0x{5:X4}",
					Item.Name, Item.Caption, Item.Visible, Item.Checked, Item.Enabled, Item.Shortcut);

			BorlandIDE.Shutdown();
			Console.WriteLine("Menu items left after shutdown: " + BorlandIDE.MainMenuService.Items.Count);
			return 0;
		}
	}
}
