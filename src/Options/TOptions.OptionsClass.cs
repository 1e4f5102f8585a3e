using Commons.Settings;
namespace Options
{
	/// <summary>
	/// Inherits all of its loading and saving behaviour from TSettingsObject; this part holds its
	/// metaclass.
	/// </summary>
	public partial class TOptions : TSettingsObject
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public class OptionsClass : TSettingsObject.Meta {
			public static new OptionsClass Instance;

			public OptionsClass() : base()
			{
				FInstanceTypeHandle = typeof(TOptions).TypeHandle;
			}

			static OptionsClass()
			{
				Instance = new TOptions.OptionsClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOptions).TypeHandle);
			}
		}
	}
}
