// Stand-in for the Borland Developer Studio IDE and its tools API (Borland.Studio.ToolsAPI),
// which cannot be had here. It declares what the add-in calls, in the form it calls it, and does
// the IDE's side in memory: menu items, wizards, the file notification event and a source editor
// over the text of the opened file. The host (example/ or a test) drives it through BorlandIDE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Borland.Studio.ToolsAPI {
	public enum OTAMenuItemLocation { otamlAfter, otamlChild }

	public enum OTAFileNotification { ofnFileOpened, ofnPackageInstalled, ofnPackageUninstalled }

	public enum OTABlockType { btNonInclusive, btColumn }

	public struct OTACharPos {
		public int CharIndex;
		public int Line;
	}

	public class FileNotificationEventArgs : EventArgs {
		public readonly OTAFileNotification NotifyCode;

		public FileNotificationEventArgs(OTAFileNotification NotifyCode) {
			this.NotifyCode = NotifyCode;
		}
	}

	public delegate void FileNotificationHandler(object Sender, FileNotificationEventArgs Args);

	public interface IOTAWizard {
		string IDString { get; }
		string Name { get; }
		void Execute();
		void Destroyed();
	}

	public interface IOTAWizardService {
		int AddWizard(IOTAWizard Wizard);
		void RemoveWizard(int Index);
	}

	public interface IOTAMenuItem {
		bool Checked { get; set; }
		bool Visible { get; set; }
		bool Enabled { get; set; }
		int Shortcut { get; set; }
		event EventHandler Executed;
	}

	public interface IOTAMainMenuService {
		IOTAMenuItem AddMenuItem(string ParentName, OTAMenuItemLocation Location, string Name, string Caption);
		IOTAMenuItem AddMenuItem(string ParentName, OTAMenuItemLocation Location, string Name, string Caption, IntPtr Bitmap);
		void RemoveMenuItem(string Name);
	}

	public interface IOTAService {
		event FileNotificationHandler FileNotification;
	}

	public interface IOTAModuleServices {
		IOTAModule CurrentModule { get; }
	}

	public interface IOTAModule {
		int ModuleFileCount { get; }
		IOTAEditor ModuleFileEditors(int Index);
	}

	public interface IOTAEditor {
	}

	public interface IOTAEditView {
		int CharPosToPos(OTACharPos CharPos);
	}

	public interface IOTASourceEditor : IOTAEditor {
		int EditViewCount { get; }
		IOTAEditView GetEditView(int Index);
		OTABlockType BlockType { get; }
		OTACharPos BlockStart { get; }
		OTACharPos BlockAfter { get; }
		IOTAFileReader CreateReader();
		IOTAFileWriter CreateWriter();
		void MarkModified();
		void Show();
	}

	public interface IOTAFileReader {
		byte[] Read(int Count, int Position);
		void Close();
	}

	public interface IOTAFileWriter {
		void CopyTo(int Position);
		void DeleteTo(int Position);
		void Insert(string Text);
		void Close();
	}

	public class TMenuItem : IOTAMenuItem {
		public readonly string Name;
		public readonly string Caption;
		public bool Checked { get; set; }
		public bool Visible { get; set; }
		public bool Enabled { get; set; }
		public int Shortcut { get; set; }
		public event EventHandler Executed;

		public TMenuItem(string Name, string Caption) {
			this.Name = Name;
			this.Caption = Caption;
			Visible = true;
			Enabled = true;
		}

		// What the IDE does when the user picks the item.
		public void Execute() {
			if (Executed != null) Executed(this, EventArgs.Empty);
		}
	}

	// Keeps the added items in order; there is no menu bar to place them in, so the parent and
	// location are not used, nor is the bitmap.
	public class TMainMenuService : IOTAMainMenuService {
		public readonly List<TMenuItem> Items = new List<TMenuItem>();

		public IOTAMenuItem AddMenuItem(string ParentName, OTAMenuItemLocation Location, string Name, string Caption) {
			TMenuItem Item = new TMenuItem(Name, Caption);
			Items.Add(Item);
			return Item;
		}

		public IOTAMenuItem AddMenuItem(string ParentName, OTAMenuItemLocation Location, string Name, string Caption, IntPtr Bitmap) {
			return AddMenuItem(ParentName, Location, Name, Caption);
		}

		public void RemoveMenuItem(string Name) {
			Items.Remove(FindMenuItem(Name));
		}

		public TMenuItem FindMenuItem(string Name) {
			return Items.Find(Item => Item.Name == Name);
		}
	}

	public class TWizardService : IOTAWizardService {
		public readonly Dictionary<int, IOTAWizard> Wizards = new Dictionary<int, IOTAWizard>();
		int FNextIndex;

		public int AddWizard(IOTAWizard Wizard) {
			Wizards.Add(FNextIndex, Wizard);
			return FNextIndex++;
		}

		public void RemoveWizard(int Index) {
			Wizards.Remove(Index);
		}
	}

	public class TOTAService : IOTAService {
		public event FileNotificationHandler FileNotification;

		public void Notify(OTAFileNotification NotifyCode) {
			if (FileNotification != null) FileNotification(this, new FileNotificationEventArgs(NotifyCode));
		}
	}

	public class TModuleServices : IOTAModuleServices {
		public IOTAModule CurrentModule { get; set; }
	}

	// A module of one file, shown in one source editor.
	public class TModule : IOTAModule {
		readonly TSourceEditor FEditor;

		public TModule(TSourceEditor Editor) {
			FEditor = Editor;
		}

		public int ModuleFileCount { get { return 1; } }

		public IOTAEditor ModuleFileEditors(int Index) {
			return FEditor;
		}
	}

	// Holds the file's text; positions are byte offsets into its UTF-8 form. All views of the text
	// are alike, so the editor serves as its own edit view.
	public class TSourceEditor : IOTASourceEditor, IOTAEditView {
		public string Text;
		public bool Modified;
		public int EditViewCount { get; set; }
		public OTABlockType BlockType { get; set; }
		public OTACharPos BlockStart { get; set; }
		public OTACharPos BlockAfter { get; set; }

		public TSourceEditor(string Text) {
			this.Text = Text;
			EditViewCount = 1;
		}

		public IOTAEditView GetEditView(int Index) {
			return this;
		}

		// Line counts from 1 and CharIndex from 0; a line past the end gives the end of the text.
		public int CharPosToPos(OTACharPos CharPos) {
			int Index = 0;
			for (int Line = 1; Line < CharPos.Line && Index < Text.Length; Line++) {
				int LineBreak = Text.IndexOf('\n', Index);
				Index = LineBreak < 0 ? Text.Length : LineBreak + 1;
			}
			Index = Math.Min(Index + CharPos.CharIndex, Text.Length);
			return Encoding.UTF8.GetByteCount(Text.Substring(0, Index));
		}

		public IOTAFileReader CreateReader() {
			return new TFileReader(Encoding.UTF8.GetBytes(Text));
		}

		public IOTAFileWriter CreateWriter() {
			return new TFileWriter(this);
		}

		public void MarkModified() {
			Modified = true;
		}

		// There is no window to bring to the front.
		public void Show() {
		}
	}

	class TFileReader : IOTAFileReader {
		readonly byte[] FData;
		int FPosition;

		public TFileReader(byte[] Data) {
			FData = Data;
		}

		// Reads on from where the last read stopped, Position bytes further on.
		public byte[] Read(int Count, int Position) {
			FPosition = Math.Min(FPosition + Position, FData.Length);
			byte[] Result = new byte[Math.Min(Count, FData.Length - FPosition)];
			Array.Copy(FData, FPosition, Result, 0, Result.Length);
			FPosition += Result.Length;
			return Result;
		}

		public void Close() {
		}
	}

	// Builds the new text from the old one as it goes; the editor gets it on Close.
	class TFileWriter : IOTAFileWriter {
		readonly TSourceEditor FEditor;
		readonly byte[] FData;
		readonly MemoryStream FResult = new MemoryStream();
		int FPosition;

		public TFileWriter(TSourceEditor Editor) {
			FEditor = Editor;
			FData = Encoding.UTF8.GetBytes(Editor.Text);
		}

		public void CopyTo(int Position) {
			FResult.Write(FData, FPosition, Position - FPosition);
			FPosition = Position;
		}

		public void DeleteTo(int Position) {
			FPosition = Position;
		}

		public void Insert(string Text) {
			byte[] Bytes = Encoding.UTF8.GetBytes(Text);
			FResult.Write(Bytes, 0, Bytes.Length);
		}

		public void Close() {
			CopyTo(FData.Length);
			FEditor.Text = Encoding.UTF8.GetString(FResult.ToArray());
		}
	}

	public static class BorlandIDE {
		public static readonly TMainMenuService MainMenuService = new TMainMenuService();
		public static readonly TWizardService WizardService = new TWizardService();
		public static readonly TOTAService Service = new TOTAService();
		public static readonly TModuleServices ModuleServices = new TModuleServices();

		public static object GetService(Type ServiceType) {
			foreach (object Candidate in new object[] {MainMenuService, WizardService, Service, ModuleServices}) {
				if (ServiceType.IsInstanceOfType(Candidate)) return Candidate;
			}
			return null;
		}

		// Opens the file in a module of its own, which becomes the current one, and tells the
		// add-ins.
		public static TSourceEditor OpenFile(string FileName) {
			TSourceEditor Editor = new TSourceEditor(File.ReadAllText(FileName));
			ModuleServices.CurrentModule = new TModule(Editor);
			Service.Notify(OTAFileNotification.ofnFileOpened);
			return Editor;
		}

		// Calls Destroyed on each wizard still registered, as the IDE does when it shuts down.
		public static void Shutdown() {
			foreach (IOTAWizard Wizard in new List<IOTAWizard>(WizardService.Wizards.Values)) Wizard.Destroyed();
		}
	}
}
