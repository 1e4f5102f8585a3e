using System;
using System.ComponentModel;
using Borland.Studio.ToolsAPI;
namespace IDEPlugin
{
	public partial class TIDEPlugin : Component
	{
		public partial class TShutdownWizard : IOTAWizard, IDisposable
		{
		}
	}
}
