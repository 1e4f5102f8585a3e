/*
 * Adds a "Uses Reformat" submenu to the Delphi IDE main menu. Its commands rewrite the selected
 * lines of the current source editor as a sorted uses list, optionally adding or stripping unit
 * names that end in a configured postfix. The constructor loads TOptions, creates and wires the
 * menu items, hooks file notifications and registers a nested wizard with the IDE wizard service.
 * The wizard's Destroyed callback raises IDEShutdown, and the plugin answers by unhooking itself
 * and removing its menu items. Menu commands go through AdjustSelection, which reads the
 * selection, hands the text to ReformatUses by ref and writes the result back.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Studio.ToolsAPI;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using Options;

namespace IDEPlugin {
	/// <summary>
	/// Carries the menu choices into ReformatUses by ref. AddT selects the postfix-adding branch.
	/// RemoveNonT blanks base names that have a postfixed variant. AddSystemT adds System plus the
	/// postfix instead of removing it.
	/// </summary>
	internal struct SelectionFlags {
		public Boolean AddT;
		public Boolean RemoveNonT;
		public Boolean AddSystemT;
	}
	
	[TUnitNameAttribute("IDEPlugin")]
	public partial class TIDEPlugin : Component {
		
		public partial class TShutdownWizard : IOTAWizard, IDisposable {
			
			/// <summary>
			/// Index returned by AddWizard; Dispose needs it to unregister this same wizard.
			/// </summary>
			int WizardIndex;
			IOTAWizardService Service;
			EventHandler FIDEShutdown;
			/// <summary>
			/// Guards Dispose so RemoveWizard is called at most once.
			/// </summary>
			protected internal bool Disposed_;
			
			public string IDString    { get {
				return "TIDEPlugin.PUses.TShutdownWizard";
			} }
			
		    public string Name    { get {
				return "IDEPlugin PUses ShutdownWizard";
			} }
			
			[BrowsableAttribute(false)]
			public event EventHandler IDEShutdown
			{
				// FIDEShutdown stays null until a handler is added, and becomes null again when
				// the last one is removed.
				add {FIDEShutdown = Delegate.Combine(FIDEShutdown, value) as EventHandler;}
				remove {FIDEShutdown = Delegate.Remove(FIDEShutdown, value) as EventHandler;}
			}
			
		    public void Execute() {}
		    
		    /// <summary>
		    /// IOTAWizard callback used as the shutdown signal; nothing is raised when no handler
		    /// is attached.
		    /// </summary>
		    public void Destroyed() {
				// Generate app shut down notification
				if (FIDEShutdown != null) FIDEShutdown(this, new EventArgs());
			}

			// Constructors
			public TShutdownWizard() {
				
				// Register shut down notification
				Service = BorlandIDE.GetService(typeof(IOTAWizardService)) as IOTAWizardService;
				// Registration happens in the constructor, so creating a TShutdownWizard is enough
				// to receive Destroyed.
				WizardIndex = Service.AddWizard(this);
			}

			// Deconstructors
			public virtual void Dispose() {
				if (!Disposed_) {
					Service.RemoveWizard(WizardIndex);
					Disposed_ = true;
				}
			}
			
			/// <summary>
			/// Free and the class-information members below only forward to TObjectHelper, passing
			/// this object or its metaclass.
			/// </summary>
			public void Free() {
				TObjectHelper.Free(this);
			}

			// Methods
			
			[return: TAliasTypeAttribute(typeof(TClass))]
			public TClass ClassType() {
				return TObjectHelper.ClassType(this);
			}
			
			[TMethodAttribute(4u)]
			public static string ClassName(TShutdownWizard.ShutdownWizardClass Self) {
				return TObjectHelper.ClassName(Self);
			}
			
			[TMethodAttribute(4u)]
			public static bool ClassNameIs(TShutdownWizard.ShutdownWizardClass Self, string Name) {
				return TObjectHelper.ClassNameIs(Self, Name);
			}
			
			[TMethodAttribute(4u)]
			[return: TAliasTypeAttribute(typeof(TClass))]
			public static TClass ClassParent(TShutdownWizard.ShutdownWizardClass Self) {
				return TObjectHelper.ClassParent(Self);
			}
			
			[TMethodAttribute(4u)]
			public static System.Type ClassInfo(TShutdownWizard.ShutdownWizardClass Self) {
				return TObjectHelper.ClassInfo(Self);
			}
			
			[TMethodAttribute(4u)]
			public static bool InheritsFrom(TShutdownWizard.ShutdownWizardClass Self, TClass AClass) {
				return TObjectHelper.InheritsFrom(Self, AClass);
			}
			
			[TMethodAttribute(4u)]
			public static MemberInfo MethodAddress(TShutdownWizard.ShutdownWizardClass Self, string AName) {
				return TObjectHelper.MethodAddress(Self, AName);
			}
			
			[TMethodAttribute(4u)]
			public static string MethodName(TShutdownWizard.ShutdownWizardClass Self, MemberInfo ACode) {
				return TObjectHelper.MethodName(Self, ACode);
			}
			
			public object FieldAddress(string AName) {
				return TObjectHelper.FieldAddress(this, AName);
			}
			
			public void Dispatch(ref object Message) {
				TObjectHelper.Dispatch(this, ref Message);
			}
		}
		
		// Delphi short cut modifier flags
		const int scShift = 0x2000;
		/// <summary>
		/// Delphi shortcut modifier bits; KeysToShortCut ORs them with the key code.
		/// </summary>
		const int scCtrl = 0x4000;
		const int scAlt = 0x8000;
		
		IContainer components;
		ImageList ImageList;
		/// <summary>
		/// Created in the constructor; freed in IDEShutdownHandler once the menu items are gone.
		/// </summary>
		private TIDEPlugin.TShutdownWizard ShutdownWizard;
		IOTAService OTAService;
		IOTAMainMenuService MainMenuService;
		/// <summary>
		/// Menu item fields are kept so the handlers can toggle Checked, Visible and Shortcut
		/// later.
		/// </summary>
		IOTAMenuItem MenuItemReformat;
		IOTAMenuItem MenuItemInterface;
		IOTAMenuItem MenuItemImplementation;
		IOTAMenuItem MenuItemRemoveNonTOption;
		IOTAMenuItem MenuItemTOption;
		IOTAMenuItem MenuItemReload;

		/// <summary>
		/// Replaced as a whole by the Reload command; ReformatUses reads UnitPostfix, UsesIndent
		/// and KnownNamespaceHash from it.
		/// </summary>
		TOptions Options;

		/// <summary>
		/// The constructor uses Images[0] to Images[2] as menu bitmaps, so the resource stream must
		/// hold at least three images.
		/// </summary>
		private void InitializeComponent() {
			components = new Container();
			ResourceManager Resources = new ResourceManager(typeof(TIDEPlugin));
			ImageList = new ImageList(components);
			ImageList.ImageSize = new System.Drawing.Size(16, 16);
			ImageList.ImageStream = Resources.GetObject("ImageList.ImageStream") as ImageListStreamer;
			ImageList.TransparentColor = System.Drawing.Color.Transparent;
		}
		
		/// <summary>
		/// The container owns the ImageList, so disposing it disposes the images too.
		/// </summary>
		protected override void Dispose(bool Disposing) {
			if (Disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(Disposing);
		}
		
		/// <summary>
		/// The child items are removed before their parent "UsesMenu", and the wizard is freed
		/// last, after every IDE hook is undone.
		/// </summary>
		private void IDEShutdownHandler(object Sender, EventArgs Args) {
			OTAService.FileNotification -= new FileNotificationHandler(FileNotificationHandler);
			MainMenuService.RemoveMenuItem("UsesReformatItem");
			MainMenuService.RemoveMenuItem("UsesInterfaceItem");
			MainMenuService.RemoveMenuItem("UsesImplementationItem");
			MainMenuService.RemoveMenuItem("UsesTOptionItem");
			MainMenuService.RemoveMenuItem("UsesRemoveNonTOptionItem");
			MainMenuService.RemoveMenuItem("UsesReloadItem");
			MainMenuService.RemoveMenuItem("UsesMenu");
			ShutdownWizard.Free();
		}
		
		private void FileNotificationHandler(object Sender, FileNotificationEventArgs Args) {
			// Shortcuts are reapplied on package install, package uninstall and file open. A None
			// setting leaves an item's current shortcut untouched.
			if (Args.NotifyCode == OTAFileNotification.ofnPackageInstalled ||
			        Args.NotifyCode == OTAFileNotification.ofnPackageUninstalled ||
			        Args.NotifyCode == OTAFileNotification.ofnFileOpened) {
				if (Options.ItemImplementationShortcut != Keys.None) MenuItemImplementation.Shortcut = KeysToShortCut(Options.ItemImplementationShortcut);
				if (Options.ItemInterfaceShortcut != Keys.None) MenuItemInterface.Shortcut = KeysToShortCut(Options.ItemInterfaceShortcut);
				// MenuItemReformat runs the implementation handler, and it takes the
				// implementation shortcut as well.
				if (Options.ItemImplementationShortcut != Keys.None) MenuItemReformat.Shortcut = KeysToShortCut(Options.ItemImplementationShortcut);
				if (Options.ItemRemoveNonPrefixShortCut != Keys.None) MenuItemRemoveNonTOption.Shortcut = KeysToShortCut(Options.ItemRemoveNonPrefixShortCut);
			}
		}
		
		// Converts Windows Forms keys into a Delphi short cut
		private static int KeysToShortCut(Keys ShortCut) {
			// Example: Keys.Control | Keys.S gives 0x4000 | 0x53 = 0x4053.
			int result = 0;
			if ((ShortCut & Keys.Control) != 0) result |= scCtrl;
			if ((ShortCut & Keys.Shift) != 0) result |= scShift;
			if ((ShortCut & Keys.Alt) != 0) result |= scAlt;
			// The KeyCode mask drops the modifier bits and keeps only the virtual key code.
			result |= (int)(ShortCut & Keys.KeyCode);
			return result;
		}
		
		/// <summary>
		/// Does nothing when there is no current module, no source editor, no edit view or a column
		/// block. It throws when more than one view is open.
		/// </summary>
		private void AdjustSelection(Boolean AddT, Boolean RemoveNonT, Boolean AddSystemT) {
			SelectionFlags Flags;
			Flags.AddSystemT = AddSystemT;
			Flags.RemoveNonT = RemoveNonT;
			Flags.AddT = AddT;
			IOTAModuleServices ModuleServices = BorlandIDE.GetService(typeof(IOTAModuleServices)) as IOTAModuleServices;
			IOTAModule Module = ModuleServices.CurrentModule;
			IOTASourceEditor Editor = null;

			if (Module != null) {
				int i;
				// Only the first source editor among the module's files is used.
				for (i = 0; i < Module.ModuleFileCount; i++) {
					IOTAEditor _Editor = Module.ModuleFileEditors(i);
					if (_Editor is IOTASourceEditor) {
						Editor = _Editor as IOTASourceEditor;
						break;
					}
				}
				if (Editor != null) {
					if (Editor.EditViewCount > 1) {
						throw new Exception("Too many views open, please close all but one");
					} else if (Editor.EditViewCount >= 1) {
						IOTAEditView EditView = Editor.GetEditView(0);
						// Column blocks are left unchanged and the editor is not shown.
						if (Editor.BlockType != OTABlockType.btColumn) {
							// Non-column selection, work on its whole lines
							try {
								OTACharPos Start = Editor.BlockStart;
								OTACharPos Stop = Editor.BlockAfter;
								Start.CharIndex = 0;
								if (Stop.CharIndex > 0) {
									Stop.CharIndex = 0;
									Stop.Line = Stop.Line+1;
								}

								// Converts both line/column positions into linear buffer offsets
								// for the reader and writer.
								int StartPos = EditView.CharPosToPos(Start);
								int StopPos = EditView.CharPosToPos(Stop);
								// The read length is one less than the span, leaving out the last
								// character before Stop. When that length is zero or less, nothing
								// is changed.
								if (StopPos-StartPos-1 > 0) {

									IOTAFileReader FileReader = Editor.CreateReader();
									FileReader.Read(StartPos, 0);
									// The read bytes are decoded as UTF-8 before parsing.
									String SelectedText = Encoding.UTF8.GetString(FileReader.Read(StopPos-StartPos-1, 0));
									FileReader.Close();

									ReformatUses(this, ref Flags, ref SelectedText);

									// *************************
									// * Replace selection * 
									// *************************
									IOTAFileWriter FileWriter = Editor.CreateWriter();
									// The unchanged text is copied up to StartPos and everything
									// up to StopPos is deleted, including the character the read
									// left out. The rebuilt text ends with a line break in its
									// place.
									FileWriter.CopyTo(StartPos);
									FileWriter.DeleteTo(StopPos);
									FileWriter.Insert(SelectedText);
									FileWriter.Close();

									Editor.MarkModified();
								}
							} catch (Exception e) {
								// Any failure is wrapped with a prefix; the original exception is
								// kept as the inner exception.
								throw new Exception("Uses clause not reformatted: " + e.Message, e);
							}

							Editor.Show();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Splits the selection on spaces, tabs, line breaks, commas and semicolons into unit names,
		/// adds or removes prefixed variants, sorts, and rebuilds one unit per indented line ending
		/// with ";".
		/// </summary>
		private static void ReformatUses(TIDEPlugin Self, ref SelectionFlags Flags, ref string SelectedText) {
			int i;

			// *************************
			// ***  Prefix Insertion *** 
			// *************************
			ArrayList Result = new ArrayList();
			// Result keeps names as typed, and ResultCompare keeps their upper-case forms at the
			// same indexes. Names appended later exist only in Result, after those indexes.
			StringBuilder ResultText = new StringBuilder();
			ArrayList ResultCompare = new ArrayList();
			Boolean HasUsesKeyword = false;
			// Spaces, tabs, line breaks, commas and semicolons all separate tokens.
			foreach (string UnitS in SelectedText.Split(' ', '\t', '\r', '\n', ',', ';')) {
				if (UnitS.Trim() != "") {
					// "uses" in any case is dropped from the names and written once, in lower
					// case, at the top of the output.
					if (UnitS.Trim().ToUpper() == "USES") HasUsesKeyword = true;
					else {
						Result.Add(UnitS.Trim());
						ResultCompare.Add(UnitS.Trim().ToUpper());
					}
				}
			}

			// Example with postfix ".T" and SYSUTILS known: "SysUtils" gains "SysUtils.T" unless
			// "SYSUTILS.T" is already listed. With RemoveNonT, "SysUtils" is blanked and later
			// skipped.
			if (Flags.AddT) {
				for (i = 0; i < ResultCompare.Count; i++) {
					string Res = ResultCompare[i] as string;
					// UnitPostfix is upper case, so it matches the upper-case tokens.
					if (!Res.EndsWith(Self.Options.UnitPostfix)) {
						if (Self.Options.KnownNamespaceHash.ContainsKey(Res)) {
							if (!ResultCompare.Contains(Res + Self.Options.UnitPostfix)) {
								// Appended names are not revisited, because the loop bound is
								// ResultCompare.Count.
								Result.Add((Result[i] as string) + Self.Options.UnitPostfix);
							}
							if (Flags.RemoveNonT) Result[i] = "";
						}
					} else {
						Res = Res.Substring(0, Res.Length-Self.Options.UnitPostfix.Length);
						if (Self.Options.KnownNamespaceHash.ContainsKey(Res)) {
							if (!ResultCompare.Contains(Res) && !Flags.RemoveNonT) {
								// Restores a known base name, such as "SysUtils" from
								// "SysUtils.T", keeping the original casing by cutting Result[i]
								// to the base length.
								Result.Add((Result[i] as string).Substring(0, Res.Length));
							}
						}
					}
				}
				if (Flags.AddSystemT) {
					if (!ResultCompare.Contains("SYSTEM" + Self.Options.UnitPostfix)) {
						Result.Add("System" + Self.Options.UnitPostfix);
					}
				} else {
					// The index found in ResultCompare is valid in Result, because the original
					// tokens keep their positions.
					i = ResultCompare.IndexOf("SYSTEM" + Self.Options.UnitPostfix);
					if (i >= 0) Result.RemoveAt(i);
				}
			} else {
				// Runs backwards so RemoveAt does not shift entries not yet visited. Postfixed
				// names are dropped when their base is listed or is SYSTEM; otherwise they are
				// renamed to the base. Example: "Forms.T" alone becomes "Forms".
				for (i = ResultCompare.Count - 1; i >= 0; i--) {
					string Res = ResultCompare[i] as string;
					if (Res.EndsWith(Self.Options.UnitPostfix)) {
						Res = Res.Substring(0, Res.Length-Self.Options.UnitPostfix.Length);
						if (ResultCompare.Contains(Res) || Res == "SYSTEM") {
							ResultCompare.RemoveAt(i);
							Result.RemoveAt(i);
						} else {
							ResultCompare[i] = Res;
							Res = Result[i] as string;
							Result[i] = Res.Substring(0, Res.Length-Self.Options.UnitPostfix.Length);
						}
					}
				}
			}
			// Blanked entries sort as empty strings and are skipped when the text is built.
			Result.Sort();

			// * Adding "uses" keyword if was removed 
			if (HasUsesKeyword) {
				ResultText.Append("uses");
				ResultText.Append(Environment.NewLine);
			}
			// Each non-empty name goes on its own line, indented by UsesIndent and ending with a
			// comma.
			for (i = 0; i < Result.Count; i++) {
				if ((Result[i] as string) != "") {
					ResultText.Append(Self.Options.UsesIndent);
					ResultText.Append(Result[i]);
					ResultText.Append(',');
					ResultText.Append(Environment.NewLine);
				}
			};
			// * Store new selection; the last unit's comma becomes ";" (none when no unit was written)
			if (ResultText.Length > Environment.NewLine.Length &&
			        ResultText[ResultText.Length-1-Environment.NewLine.Length] == ',')
				ResultText[ResultText.Length-1-Environment.NewLine.Length] = ';';
			// Example with indent 2 and names Classes and SysUtils: "uses", "  Classes,", "
			// SysUtils;", each followed by Environment.NewLine.
			SelectedText = ResultText.ToString();
		}
		
		/// <summary>
		/// The interface command asks for System plus the postfix; the implementation command asks
		/// for its removal.
		/// </summary>
		private void OnMenuExecutedInterface(object Sender, EventArgs Args) {
			AdjustSelection(MenuItemTOption.Checked, MenuItemRemoveNonTOption.Checked, true);
		}
		
		private void OnMenuExecutedImplementation(object Sender, EventArgs Args) {
			AdjustSelection(MenuItemTOption.Checked, MenuItemRemoveNonTOption.Checked, false);
		}
		
		/// <summary>
		/// Prefix mode shows Interface, Implementation and the removal option; otherwise only
		/// Reformat is shown.
		/// </summary>
		private void OnMenuExecutedTOption(object Sender, EventArgs Args) {
			MenuItemTOption.Checked = !MenuItemTOption.Checked;
			MenuItemRemoveNonTOption.Visible = MenuItemTOption.Checked;
			MenuItemReformat.Visible = !MenuItemTOption.Checked;
			MenuItemInterface.Visible = !MenuItemReformat.Visible;
			MenuItemImplementation.Visible = !MenuItemReformat.Visible;
		}
		
		private void OnMenuExecutedRemoveNonTOption(object Sender, EventArgs Args) {
			MenuItemRemoveNonTOption.Checked = !MenuItemRemoveNonTOption.Checked;
		}
		
		private void OnMenuExecutedReload(object Sender, EventArgs Args) {
			// When the reloaded options find no known units, the prefix option is disabled and
			// unchecked.
			Options = TOptions.Load(TOptions.OptionsClass.Instance);
			MenuItemTOption.Enabled = Options.KnownNamespaceHash.Count > 0;
			MenuItemTOption.Checked = (MenuItemTOption.Checked && MenuItemTOption.Enabled);
			MenuItemRemoveNonTOption.Visible = MenuItemTOption.Checked;
			MenuItemReformat.Visible = !MenuItemTOption.Checked;
			MenuItemInterface.Visible = !MenuItemReformat.Visible;
			MenuItemImplementation.Visible = !MenuItemReformat.Visible;
		}
		
		/// <summary>
		/// The instance is not stored here; the delegates it registers with IDE services refer to
		/// it.
		/// </summary>
		public static void IDERegister() {
			new TIDEPlugin();
		}
		
		// Constructors
		public TIDEPlugin() {
			InitializeComponent();

			// Load configuration
			Options = TOptions.Load(TOptions.OptionsClass.Instance);

			// Install context menu handler
			MainMenuService = BorlandIDE.GetService(typeof(IOTAMainMenuService)) as IOTAMainMenuService;
			// The submenu is placed after the item named "HTMLTidySubmenuItem".
			MainMenuService.AddMenuItem("HTMLTidySubmenuItem", OTAMenuItemLocation.otamlAfter, "UsesMenu", "Uses Reformat");

			MenuItemReload = MainMenuService.AddMenuItem("UsesMenu", OTAMenuItemLocation.otamlChild, "UsesReloadItem", "Reload &Options");
			MenuItemRemoveNonTOption = MainMenuService.AddMenuItem("UsesMenu", OTAMenuItemLocation.otamlChild, "UsesRemoveNonTOptionItem", "&Non Prefix Units Removal", (ImageList.Images[2] as Bitmap).GetHbitmap());
			MenuItemTOption = MainMenuService.AddMenuItem("UsesMenu", OTAMenuItemLocation.otamlChild, "UsesTOptionItem", "&Prefix Units Insertion");
			MenuItemImplementation = MainMenuService.AddMenuItem("UsesMenu", OTAMenuItemLocation.otamlChild, "UsesImplementationItem", "Reformat Im&plementation Uses", (ImageList.Images[1] as Bitmap).GetHbitmap());
			MenuItemInterface = MainMenuService.AddMenuItem("UsesMenu", OTAMenuItemLocation.otamlChild, "UsesInterfaceItem", "Reformat &Interface Uses", (ImageList.Images[0] as Bitmap).GetHbitmap());
			MenuItemReformat = MainMenuService.AddMenuItem("UsesMenu", OTAMenuItemLocation.otamlChild, "UsesReformatItem", "&Reformat Uses", (ImageList.Images[0] as Bitmap).GetHbitmap());
			// Prefix mode can start checked only when AddPrefixDefault is set and known units were
			// found.
			MenuItemRemoveNonTOption.Checked = Options.RemoveUnprefixedDefault;
			MenuItemTOption.Enabled = Options.KnownNamespaceHash.Count > 0;
			MenuItemTOption.Checked = (Options.AddPrefixDefault && MenuItemTOption.Enabled);
			MenuItemRemoveNonTOption.Visible = MenuItemTOption.Checked;
			MenuItemReformat.Visible = !MenuItemTOption.Checked;
			MenuItemInterface.Visible = !MenuItemReformat.Visible;
			MenuItemImplementation.Visible = !MenuItemReformat.Visible;

			MenuItemReload.Executed += new EventHandler(OnMenuExecutedReload);
			MenuItemTOption.Executed += new EventHandler(OnMenuExecutedTOption);
			MenuItemRemoveNonTOption.Executed += new EventHandler(OnMenuExecutedRemoveNonTOption);
			MenuItemInterface.Executed += new EventHandler(OnMenuExecutedInterface);
			MenuItemImplementation.Executed += new EventHandler(OnMenuExecutedImplementation);
			// Reformat shares the implementation handler, so it removes System plus the postfix
			// when prefix mode is checked.
			MenuItemReformat.Executed += new EventHandler(OnMenuExecutedImplementation);

			// Register shut down handler
			ShutdownWizard = new TShutdownWizard();

			// Register file notify handler
			OTAService = BorlandIDE.GetService(typeof(IOTAService)) as IOTAService;
			OTAService.FileNotification += new FileNotificationHandler(FileNotificationHandler);

			// Register shut down notification
			ShutdownWizard.IDEShutdown += new EventHandler(IDEShutdownHandler);
		}
	}
}
