/*
 * Registers the tmclient-desktop URL scheme for the current user so that opening such a link
 * launches this executable with the link as its argument; any failure is logged, not thrown.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System.Diagnostics;
using System.Reflection;
using TMClientWPF.Service;

namespace TMClientWPF.Helpers;

#nullable enable

public static class UrlSchemeRegistrationHelper
{
	private const string PROTOCOL_NAME = "tmclient-desktop";

	public static void RegisterUrlScheme(ILoggingService logger)
	{
		try
		{
			string? executablePath = Process.GetCurrentProcess().MainModule!.FileName!;

			using RegistryKey protocolKey = Registry.CurrentUser.CreateSubKey(@$"SOFTWARE\Classes\{PROTOCOL_NAME}")!;

			protocolKey.SetValue("", $"URL:{PROTOCOL_NAME} Protocol");
			// The empty "URL Protocol" value is what marks the key as a URL handler.
			protocolKey.SetValue("URL Protocol", "");
			using (RegistryKey iconKey = protocolKey.CreateSubKey("DefaultIcon")!)
			{
				iconKey.SetValue("", executablePath + ",0");
			}

			using (RegistryKey commandKey = protocolKey.CreateSubKey(@"shell\open\command")!)
			{
				// Windows substitutes the whole URL for %1; quoting keeps paths with spaces
				// intact.
				commandKey.SetValue("", $"\"{executablePath}\" \"%1\"");
			}
		}
		catch (Exception ex)
		{
			logger.Log(LogLevel.Error, $"Exception thrown in UrlSchemeRegistrationHelper.{MethodBase.GetCurrentMethod()?.Name}. Message: {ex.Message}");
		}
	}
}
