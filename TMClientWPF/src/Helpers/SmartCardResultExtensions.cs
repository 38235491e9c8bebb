using VelvoVex.Core.SmartCard.Pcscsharp;

namespace TMClientWPF.Helpers;

/// <summary>
/// Null-tolerant, throw-safe reading of a smart-card call result.
/// </summary>
public static class SmartCardResultExtensions
{
	/// <summary>
	/// What the library said about the <see cref="SmartCardResult{T}"/> failure, as
	/// a string, never throwing, never returning null.
	/// </summary>
	/// <remarks>
	/// A null result, an empty or whitespace description, or a description that
	/// throws all yield <see cref="UndescribableError"/>.
	/// </remarks>
	public static string SafeErrorString<T>(this SmartCardResult<T>? result)
	{
		if (result is null)
			return UndescribableError;

		try
		{
			// ErrorString is read twice, and both reads happen inside the try, so a throwing
			// getter at either point maps to UndescribableError.
			return string.IsNullOrWhiteSpace(result.ErrorString) ? UndescribableError : result.ErrorString;
		}
		catch (Exception)
		{
			return UndescribableError;
		}
	}

	/// <summary>The string every "nothing could be said" path yields.</summary>
	public const string UndescribableError = "(the smart card library could not describe this error)";
}
