/*
 * Holds an employment period as a fixed start date and an optional finish date, both set once in
 * the constructor and printed by ToString.
 */
using System;

namespace VelvoVex.Core.DAO.BI.Objects
{
	public class PresentedEmploymentPeriod
	{
		public DateTime StartEmp { get; private set; }
		public DateTime? FinishEmp { get; private set; }

		public PresentedEmploymentPeriod(DateTime empStart, DateTime? empEnd)
		{
			StartEmp = empStart;
			FinishEmp = empEnd;
		}

		public override string ToString()
		{
			return string.Format("[PrensentedEmploymentPeriod StartEmp='{0}' FinishEmp='{1}']", StartEmp.MyDate(), FinishEmp.MyDate());
		}
	}
}
