using System.Windows;

namespace TMClientWPF.Helpers;

/// <summary>
/// Runs an action on the WPF UI thread, synchronously when that is already where
/// the caller stands (or when there is no application dispatcher) and deferred to
/// <c>Dispatcher.BeginInvoke</c> otherwise.
/// </summary>
internal static class UiThread
{
	/// <summary>
	/// Posts without blocking. The deferred operation's result is discarded.
	/// </summary>
	public static void Post(Action action)
	{
		var dispatcher = System.Windows.Application.Current?.Dispatcher;
		// With no application, for example during shutdown or in tests, the action runs inline on
		// the calling thread.
		if (dispatcher == null || dispatcher.CheckAccess())
		{
			action();
			return;
		}

		// An exception from the action surfaces on the dispatcher, not to this caller.
		dispatcher.BeginInvoke(action);
	}
}
