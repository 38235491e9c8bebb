/*
 * Extension helpers for EmploymentParsed: typed access to its flags and a date-range text.
 */
namespace VelvoVex.Core.DAO.Objects
{
	public static class EmploymentParsed_Extensions
	{
		public static EEmploymentParsedFlags GetEFlags(this EmploymentParsed ep)
			=> (EEmploymentParsedFlags)ep.Flags;

		public static void SetEFlags(this EmploymentParsed ep, EEmploymentParsedFlags eFlags)
			=> ep.Flags = (uint)eFlags;

		/// <summary>
		/// Formats StartDate as yyyy-MM-dd, then an underscore, then FinishDate in the same format,
		/// or nothing when FinishDate is null.
		/// </summary>
		public static string ParseOut(this EmploymentParsed emp)
		{
			if (emp.FinishDate == null)
				return $"{emp.StartDate.ToString("yyyy-MM-dd")}_";
			return $"{emp.StartDate.ToString("yyyy-MM-dd")}_{emp.FinishDate.Value.ToString("yyyy-MM-dd")}";
		}
	}
}
