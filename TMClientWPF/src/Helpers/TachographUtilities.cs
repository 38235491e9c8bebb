/*
 * Static, stateless helpers that share no data: name capitalization, file extension and Unix
 * timestamp extraction, registration-number filtering, display formatting for versions, durations
 * and card dates, SHA-256 hex hashing, card-number masking and gzip compression.
 */
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using TMClientWPF.Service;

namespace TMClientWPF.Helpers;

#nullable enable

public static class TachographUtilities
{
	public static string CleanName(string name)
	{
		string result = string.Empty;
		// Marks that the next character is uppercased; it is set after a space, an apostrophe or
		// once the result ends in "Mc", so "o'brien mcdonald" becomes "O'Brien McDonald".
		bool flag = true;
		string text = name.Trim();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (flag)
			{
				result += c.ToString().ToUpper();
				flag = false;
			}
			else
			{
				result += c.ToString().ToLower();
			}
			if (c == ' ')
			{
				flag = true;
			}
			else if (c == '\'')
			{
				flag = true;
			}
			else if (result.EndsWith("Mc"))
			{
				flag = true;
			}
		}
		return result;
	}

	public static string GetFileExtension(string fileName)
	{
		// Uses the first dot, so "data.tar.gz" gives "tar.gz"; with no dot IndexOf returns -1, num
		// is 0 and the result is empty.
		var num = fileName.IndexOf('.') + 1;

		if (num > 0)
		{
			return fileName.Substring(num, fileName.Length - num);
		}
		else
		{
			return string.Empty;
		}
	}

	public static int GetUnixTimeStamp()
	{
		return GetUnixTimeStamp(DateTime.UtcNow);
	}

	public static int GetUnixTimeStamp(DateTime dt)
	{
		DateTime d = new(1970, 1, 1);

		// Subtraction ignores DateTimeKind, so dt is read as UTC whatever its kind, and the cast
		// drops the fractional seconds.
		return (int)dt.Subtract(d).TotalSeconds;
	}

	public static string VehicleRegNoFilter(string sReg)
	{
		string text = string.Empty;

		sReg = sReg.ToUpper().Trim();

		foreach (char c in sReg)
		{
			if (c >= 'A' && c <= 'Z')
			{
				text += c;
			}
			else if (c >= '0' && c <= '9')
			{
				text += c;
			}
			else if (c == '-')
			{
				text += c;
			}
		}

		// After uppercasing, only A-Z, 0-9 and hyphens survive, then the outer hyphens go: " ab-12
		// cd- " becomes "AB-12CD".
		text = text.TrimStart('-');
		text = text.TrimEnd('-');

		return text;
	}

	public static string? FormatVersion(this Version? version)
	{
		if (version != null)
		{
			return $"{version.Major}.{version.Minor}.{version.Build}";
		}
		return null;
	}

	public static string FormatDuration(TimeSpan span)
	{
		int totalHours = (int)span.TotalHours;
		// Whole hours are truncated; under one hour only minutes show, so 45 minutes gives "45m"
		// and 125 gives "2h 05m".
		if (totalHours <= 0)
		{
			return $"{span.Minutes}m";
		}
		return $"{totalHours}h {span.Minutes:00}m";
	}

	public static string FormatDuration(double minutes)
		=> FormatDuration(TimeSpan.FromMinutes(Math.Round(minutes)));

	/// <summary>
	/// A raw card date as <c>dd MMM yyyy</c>, returning the input trimmed when it
	/// cannot be parsed and an empty string when it is blank.
	/// </summary>
	public static string FormatCardDate(string? rawDate)
	{
		if (string.IsNullOrWhiteSpace(rawDate))
			return string.Empty;

		return DateTime.TryParse(rawDate, out var date)
			? date.ToString("dd MMM yyyy")
			: rawDate.Trim();
	}

	public static string? ComputeSha256Hash(string rawData)
	{
		using SHA256 sha256 = SHA256.Create();
		byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(rawData));
		StringBuilder builder = new();
		for (int i = 0; i < bytes.Length; i++)
		{
			builder.Append(bytes[i].ToString("x2"));
		}
		return builder.ToString().ToLower();
	}

	public static string? MaskCardNumber(string? cardNumber)
	{
		if (cardNumber == null)
		{
			return null;
		}
		if (string.IsNullOrWhiteSpace(cardNumber))
		{
			return cardNumber;
		}
		if (cardNumber.Length <= 9)
		{
			// Too short to keep five leading and four trailing characters, so show nothing of it.
			return new('*', cardNumber.Length);
		}
		// Show 5 first, 4 last characters, star the rest.
		int num = cardNumber.Length - 5 - 4;
		// For "1234567890123456" num is 7, giving "12345*******3456".
		return cardNumber.Substring(0, 5) + new string('*', num) + cardNumber.Substring(cardNumber.Length - 4);
	}

	public static byte[] CompressData(byte[] bytes)
	{
		using MemoryStream outStream = new();
		using (GZipStream gZipStream = new(outStream, CompressionMode.Compress))
		{
			gZipStream.Write(bytes, 0, bytes.Length);
		}
		// The inner using disposes the gzip stream first so its final block is written; ToArray
		// still works on the closed MemoryStream.
		return outStream.ToArray();
	}
}
