/*
 * Shows the link configuration dialog. If ConfigureLink returns false, it prompts about
 * cancellation and invokes shutdown, yet it returns true either way.
 */
using System;
using Fenrevel.Core.App;
using Fenrevel.Wpf.Controls;

namespace Fenrevel.Link.Core
{
	public static class Startup
	{
		public static bool Run(IDialogService dialog, Action shutdown)
		{
			if (dialog.ConfigureLink())
			{
				return true;
			}

			dialog.PromptCancellation();

			shutdown?.Invoke();

			return true;
		}
	}
}
