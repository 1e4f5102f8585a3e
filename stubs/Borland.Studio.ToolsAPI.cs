// Stand-in for the Borland Developer Studio IDE and its tools API (Borland.Studio.ToolsAPI),
// which cannot be had here. It declares what the add-in calls, in the form it calls it.
using System;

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

	public static class BorlandIDE {
		public static object GetService(Type ServiceType) {
			return null;
		}
	}
}
