/*
 * Pairs a code string with an integer id, but ordering, equality and hashing all look only at
 * OpId. Two instances with different CompCode and the same OpId therefore compare equal, sort
 * together and collide as dictionary keys.
 */
using System;

namespace VelvoVex.Core.DAO.BI.Objects
{
	public class CompOpId: ICompOpId, IComparable<CompOpId>, IComparable<ICompOpId>
	{
		public CompOpId(string compCode, int opId)
		{
			CompCode = compCode;
			OpId = opId;
		}

		public override string ToString()
		{
			return string.Format("[CompOpId compCode='{0}' opId='{1}']", CompCode, OpId);
		}

		public string CompCode { get; private set; }
		public int OpId { get; private set; }

		public int CompareTo(CompOpId other)
		{
			return OpId.CompareTo(other.OpId);
		}
		public int CompareTo(ICompOpId other)
		{
			return OpId.CompareTo(other.OpId);
		}
		public override bool Equals(object other)
		{
			if (other == null)
			{
				return false;
			}
			if (other as CompOpId == null)
			{
				return false;
			}
			return this.OpId == ((CompOpId)other).OpId;
		}

		// Overload the == and != operators.
		public static bool operator ==(CompOpId s0, CompOpId s1)
		{
			// Casting to object makes these null tests reference comparisons, because == on
			// CompOpId here would call this operator again and recurse. Both null is equal, one
			// null is unequal, and otherwise Equals decides.
			if (s0 as object == null && s1 as object == null) return true;
			if (s0 as object == null && s1 as object != null) return false;
			if (s0 as object != null && s1 as object == null) return false;
			return s0.Equals(s1);
		}
		public static bool operator !=(CompOpId s0, CompOpId s1)
		{
			if (s0 as object == null && s1 as object == null) return false;
			if (s0 as object == null && s1 as object != null) return true;
			if (s0 as object != null && s1 as object == null) return true;
			return !s0.Equals(s1);
		}

		public override int GetHashCode()
		{
			return OpId.GetHashCode();
		}
	}
}
