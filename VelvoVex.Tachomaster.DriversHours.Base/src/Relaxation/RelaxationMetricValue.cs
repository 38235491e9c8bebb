/*
 * Copy of one metric from one relaxation: its value, which may be null, the relaxation id, and the
 * window the relaxation covers.
 */
using System;

namespace VelvoVex.Tachomaster.DriversHours.Base.Relaxation
{
	public class RelaxationMetricValue
	{
		public int? Val { get; private set; }
		public int RelaxId { get; private set; }
		public System.DateTime TFrom { get; private set; }
		public System.DateTime TTo { get; private set; }
		/// <summary>
		/// True only when Val is exactly 1; 0, null or any other number gives false, never null.
		/// </summary>
		public bool? Val_Bool { get { return Val == 1; } }

		public RelaxationMetricValue(int? val,int relaxId,System.DateTime tFrom,System.DateTime tTo) {
			Val = val;
			RelaxId = relaxId;
			TFrom = tFrom;
			TTo = tTo;
		}

		/// <summary>
		/// Reads the metric through GetMetric, so an enum value it has no case for throws here too.
		/// </summary>
		public RelaxationMetricValue(RelaxationMetrics reg,ERelaxationMetric metric)
		{
			Val = reg.GetMetric(metric);
			RelaxId = reg.RelaxationId;
			TFrom = reg.TFrom;
			TTo = reg.TTo;
		}

		public override string ToString() { 
			return $"[MetricValue val='{(Val==null?"NULL":Val.ToString())}' relaxId='{RelaxId}' from='{TFrom.MyDtMin()}' to='{TTo.MyDtMin()}']";
		}
	}

}
