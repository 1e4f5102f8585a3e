using Commons.Settings;
namespace Options
{
	/// <summary>
	/// Inherits all of its loading and saving behaviour from TSettingsObject and declares no
	/// members of its own.
	/// </summary>
	public class TOptions : TSettingsObject
	{
	}
}
