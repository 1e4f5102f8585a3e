/*
 * Each nested class is the metaclass of its outer class. Its constructor stores the outer class's
 * type handle in FInstanceTypeHandle. Its static constructor creates the shared Instance and then
 * forces the outer class's static constructor to run. CreateInstance builds an object of the outer
 * class. For the two abstract classes it calls Activator with non-public constructors allowed. For
 * TUserSettings it calls the parameterless constructor or the one taking a file name.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Configuration;
using Borland.Delphi;

namespace Commons {
	[TUnitNameAttribute("Commons.Settings")]
	public abstract partial class TSettingsObject : System.ICloneable {
		
		[ComVisibleAttribute(false)]
		[CLSCompliantAttribute(false)]
		public partial class SettingsObjectClass : Borland.Delphi.System.TClass {
			
			public SettingsObjectClass() {
				FInstanceTypeHandle = typeof(TSettingsObject).TypeHandle;
			}
			
			static SettingsObjectClass() {
				Instance = new TSettingsObject.SettingsObjectClass();
				// RunClassConstructor makes sure the outer type's static initialization has run
				// before Instance is used; the runtime runs a class constructor at most once per
				// type.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSettingsObject).TypeHandle);
			}
			public virtual object CreateInstance() {
				return Activator.CreateInstance(typeof(TSettingsObject), true);
			}
		}
	}
	
	[TUnitNameAttribute("Commons.Settings")]
	public abstract partial class TSettingsSectionHandler : System.Configuration.IConfigurationSectionHandler {
		
		[ComVisibleAttribute(false)]
		[CLSCompliantAttribute(false)]
		public partial class SettingsSectionHandlerClass : Borland.Delphi.System.TClass {
			
			public SettingsSectionHandlerClass() {
				FInstanceTypeHandle = typeof(TSettingsSectionHandler).TypeHandle;
			}
			
			static SettingsSectionHandlerClass() {
				// Instance is assigned before the outer class constructor is forced, so static
				// code in TSettingsSectionHandler can already see it.
				Instance = new TSettingsSectionHandler.SettingsSectionHandlerClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSettingsSectionHandler).TypeHandle);
			}
			
			public virtual object CreateInstance() {
				return Activator.CreateInstance(typeof(TSettingsSectionHandler), true);
			}
		}
	}

	[TUnitNameAttribute("Commons.Settings")]
	public partial class TUserSettings {
		
		[ComVisibleAttribute(false)]
		[CLSCompliantAttribute(false)]
		public partial class UserSettingsClass : Borland.Delphi.System.TClass {
			
			public UserSettingsClass() {
				FInstanceTypeHandle = typeof(TUserSettings).TypeHandle;
			}
			
			static UserSettingsClass() {
				Instance = new TUserSettings.UserSettingsClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TUserSettings).TypeHandle);
			}
			public virtual object CreateInstance() {
				return new TUserSettings();
			}
			/// <summary>
			/// The file name is passed straight to the TUserSettings constructor; this overload is
			/// the only way to choose a settings file here.
			/// </summary>
			public virtual object CreateInstance(string aFileName) {
				return new TUserSettings(aFileName);
			}
		}
	}
}
