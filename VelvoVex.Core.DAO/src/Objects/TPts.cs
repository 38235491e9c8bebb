/*
 * Pairs a timestamp with a decimal value, and orders instances by the timestamp alone, so sorting
 * a list of them arranges the points chronologically whatever their Pts.
 */
using System;

namespace VelvoVex.Core.DAO.Objects
{
	public class TPts : IComparable<TPts>
	{
		// Properties
		public DateTime T { get; set; }
		public decimal Pts { get; set; }
		
		// Constructors
		public TPts(DateTime t, decimal pts)
		{
			T = t;
			Pts = pts;
		}
		
		// Methods
		public override string ToString() => $"[TPts T='{T.MyDate()}' Pts='{Pts:0.0}']";
		
		public int CompareTo(TPts other) => T.CompareTo(other.T);
	}
}
