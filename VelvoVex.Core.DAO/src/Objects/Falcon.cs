/*
 * Holds two plain data classes with public setters and no database mapping: a grading record for a
 * company, member and site whose measures are all strings, and a single grading item with a code,
 * a decimal value and an illegal flag.
 */
namespace VelvoVex.Core.DAO.Objects
{
	public class FalconGrading
	{
		public int Id { get; set; }
		public string Comp { get; set; }
		public int Member { get; set; }
		public int Site { get; set; }
		public string Idle { get; set; }
		public string Speeding { get; set; }
		public string Rev { get; set; }
		public string Braking { get; set; }
		public string Accel { get; set; }
		public string Throttle { get; set; }
		public string Cc { get; set; }
		public string Mpg { get; set; }

		/// <summary>
		/// Parameter order differs from property order: id comes last, and mem sets Member.
		/// </summary>
		public FalconGrading(string comp, int mem, int site, string idle, string speeding, string rev, string braking, string accel, string throttle, string cc, string mpg, int id)
		{
			Idle = idle;
			Speeding = speeding;
			Rev = rev;
			Braking = braking;
			Accel = accel;
			Throttle = throttle;
			Cc = cc;
			Mpg = mpg;
			Comp = comp;
			Member = mem;
			Site = site;
			Id = id;
		}
	}
	/// <summary>
	/// The constructor sets all five properties in declaration order.
	/// </summary>
	public class FlGradingItem
	{
		public int ItemID { get; set; }
		public FlGradingItemCode Code { get; set; }
		public decimal Value { get; set; }
		public bool Illegal { get; set; }
		public int OrigId { get; set; }
		public FlGradingItem(int itemId, FlGradingItemCode code, decimal value, bool illegal, int origId)
		{
			ItemID = itemId;
			Code = code;
			Value = value;
			Illegal = illegal;
			OrigId = origId;
		}
	}
}
