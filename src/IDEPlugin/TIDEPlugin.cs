/*
 * Nests a metaclass whose constructor stores TShutdownWizard's runtime type handle in the
 * inherited FInstanceTypeHandle field.
 */
using System;
using System.ComponentModel;
using Borland.Delphi.System;
using Borland.Studio.ToolsAPI;
namespace IDEPlugin
{
	public partial class TIDEPlugin : Component
	{
		public partial class TShutdownWizard : IOTAWizard, IDisposable
		{
			public class ShutdownWizardClass : TClass
			{
				public ShutdownWizardClass()
				{
					FInstanceTypeHandle = typeof(TShutdownWizard).TypeHandle;
				}
			}
		}
	}
}
