/*
 * Wraps a sequence of RelaxationMetrics and returns, for a given time, one metric from every
 * relaxation whose window contains that time, with both ends inclusive. GetMetrics wraps each
 * match in a RelaxationMetricValue, and GetMetricsCDR joins their values with commas. The sequence
 * is stored as given and enumerated again on every call.
 */
using System.Linq;

namespace VelvoVex.Tachomaster.DriversHours.Base.Relaxation
{
	public class RelaxationCache : System.Collections.Generic.IEnumerable<RelaxationMetrics>
	{
		public static readonly RelaxationMetricValue[] NullData = new RelaxationMetricValue[] { };

		private readonly System.Collections.Generic.IEnumerable<RelaxationMetrics> _items;

		public RelaxationCache(System.Collections.Generic.IEnumerable<RelaxationMetrics> items)
		{
			_items = items;
		}
		public override string ToString()
		{
			return $"[RelaxationCache Items='{_items.Count()}']";
		}
		public RelaxationMetricValue[] GetMetrics(ERelaxationMetric metric, System.DateTime tInf)
		{
			var reg =
				from i in _items
				where i.TFrom <= tInf && i.TTo >= tInf
				select i;
			// With no match, the shared empty NullData array is returned, not a new array.
			if (reg == null || reg.Count() == 0) {
				return NullData;
			}
			var r = new System.Collections.Generic.List<RelaxationMetricValue>();
			foreach (var r1 in reg) {
				r.Add(new RelaxationMetricValue(r1, metric));
			}
			return r.ToArray();
		}

		/// <summary>
		/// With no match the result is an empty string, with one match the value alone, with more a
		/// comma-separated list in the wrapped sequence's order.
		/// </summary>
		public string GetMetricsCDR(ERelaxationMetric metric, System.DateTime tInf)
		{
			var r = GetMetrics(metric, tInf);
			if (r == null || r.Length == 0) {
				return string.Empty;
			}
			if (r.Length == 1) {
				// A null Val prints as an empty string, so matches with values 4 and null give
				// "4,".
				return r[0].Val.ToString();
			}
			return string.Join(",", r.Select(x => x.Val.ToString()).ToArray());
		}

		#region IEnumerable
		public System.Collections.Generic.IEnumerator<RelaxationMetrics> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _items.GetEnumerator();
		}
		#endregion
	}
}
