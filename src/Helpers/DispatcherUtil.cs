/*
 * Lets the current WPF dispatcher process pending work from a test by running a nested frame that
 * exits once Background-priority work is reached.
 */
using System;
using System.Windows.Threading;
using System.Security.Permissions;

namespace Mellelix.Tests.Helpers
{
	public static class DispatcherUtil
	{
		[SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		public static void DoEvents()
		{
			DispatcherFrame frame = new DispatcherFrame();
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
			new DispatcherOperationCallback(ExitFrame), frame);
			// Blocks here, pumping higher-priority queued work, until ExitFrame sets Continue to
			// false.
			Dispatcher.PushFrame(frame);
		}

		private static Object ExitFrame(Object frame)
		{
			((DispatcherFrame)frame).Continue = false;

			return null;
		}
	}
}
