/*
 * Maps rows of the er_i_period table, keyed by operator id and period start, to objects and back.
 * Reads go through SelectList, which runs a fixed column list with an optional filter and builds
 * each object with the private constructor from reader columns in order. Select narrows this to
 * the composite key and returns the first match or null. Insert and Update build their SQL from
 * the SqlName attributes through SqlAtt, execute it and return the query text. The submitted
 * column travels as text through _submitted, which converts to and from the Submitted enum.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{

	[SqlName("er_i_period")]
	public class ErIPeriod
	{

		/// <summary>
		/// Used for new rows; Created and Updated are not set here and keep the DateTime default.
		/// </summary>
		public ErIPeriod( int opId, DateTime pStart, string compCode, ESubmitted submitted, int? paymentCount, int? triggerToOperatorCount, int? triggerToSchemeManagerCount, int? infCount, int? unaccountedMileageCount, int? driverCount, int submissionCount )
		{
			OpId = opId;
			PStart = pStart;
			CompCode = compCode;
			Submitted = submitted;
			PaymentCount = paymentCount;
			TriggerToOperatorCount = triggerToOperatorCount;
			TriggerToSchemeManagerCount = triggerToSchemeManagerCount;
			InfCount = infCount;
			UnaccountedMileageCount = unaccountedMileageCount;
			DriverCount = driverCount;
			SubmissionCount = submissionCount;
		}

		/// <summary>
		/// Parameter order must match the column order of the SELECT in SelectList, where created
		/// and updated sit between unaccounted_mileage_count and driver_count.
		/// </summary>
		private ErIPeriod( int opId, DateTime pStart, string compCode, string submitted, int? paymentCount, int? triggerToOperatorCount, int? triggerToSchemeManagerCount, int? infCount, int? unaccountedMileageCount, DateTime created, DateTime updated, int? driverCount, int submissionCount )
		{
			OpId = opId;
			PStart = pStart;
			CompCode = compCode;
			// Goes through the _submitted setter, so the stored text is parsed into Submitted
			// here.
			_submitted = submitted;
			PaymentCount = paymentCount;
			TriggerToOperatorCount = triggerToOperatorCount;
			TriggerToSchemeManagerCount = triggerToSchemeManagerCount;
			InfCount = infCount;
			UnaccountedMileageCount = unaccountedMileageCount;
			Created = created;
			Updated = updated;
			DriverCount = driverCount;
			SubmissionCount = submissionCount;
		}

		/// <summary>
		/// OpId and PStart are the only properties whose second SqlName argument is true, and
		/// Select looks a row up by exactly these two columns.
		/// </summary>
		[SqlName("op_id", true)]
		public int OpId
		{
			get;
			private set;
		}

		[SqlName("p_start", true)]
		public DateTime PStart
		{
			get;
			private set;
		}

		[SqlName("comp_code", false)]
		public string CompCode
		{
			get;
			private set;
		}

		/// <summary>
		/// Has no storage of its own: the getter returns the description of Submitted and the
		/// setter parses text back into it, so the two properties never disagree.
		/// </summary>
		[SqlName("submitted", false)]
		public string _submitted
		{
			get
			{
				return EnumExtension.GetEnumDescription(this.Submitted);
			}
			set
			{
				this.Submitted = (ESubmitted)EnumExtension.Parse(typeof(ESubmitted), value);
			}
		}

		public ESubmitted Submitted
		{
			get;
			set;
		}

		[SqlName("payment_count", false)]
		public int? PaymentCount
		{
			get;
			set;
		}

		[SqlName("trigger_to_operator_count", false)]
		public int? TriggerToOperatorCount
		{
			get;
			set;
		}

		[SqlName("trigger_to_scheme_manager_count", false)]
		public int? TriggerToSchemeManagerCount
		{
			get;
			set;
		}

		[SqlName("inf_count", false)]
		public int? InfCount
		{
			get;
			set;
		}

		[SqlName("unaccounted_mileage_count", false)]
		public int? UnaccountedMileageCount
		{
			get;
			set;
		}

		[SqlName("driver_count", false)]
		public int? DriverCount
		{
			get;
			set;
		}

		[SqlName("submission_count", false)]
		public int SubmissionCount
		{
			get;
			set;
		}

		/// <summary>
		/// Set only by the private constructor, so objects built with the public constructor leave
		/// this at its default.
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created
		{
			get;
			private set;
		}

		[SqlName("updated", false, true, false, true)]
		public DateTime Updated
		{
			get;
			private set;
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			// Created and Updated are left out, and a null count prints as an empty string because
			// a Nullable with no value gives "" from ToString.
			return string.Format(
			"[ErIPeriod OpId='{0}' PStart='{1}' CompCode='{2}' Submitted='{3}' PaymentCount='{4}' TriggerToOperatorCount='{5}' TriggerToSchemeManagerCount='{6}' InfCount='{7}' UnaccountedMileageCount='{8}' DriverCount='{9}' SubmissionCount='{10}' ]"
			, this.OpId.ToString()
			, this.PStart.MyDate()
			, this.CompCode
			, this.Submitted.ToString()
			, this.PaymentCount.ToString()
			, this.TriggerToOperatorCount.ToString()
			, this.TriggerToSchemeManagerCount.ToString()
			, this.InfCount.ToString()
			, this.UnaccountedMileageCount.ToString()
			, this.DriverCount.ToString()
			, this.SubmissionCount.ToString()
			);
		}

		public string Update( ISql sql )
		{
			// Returns the executed SQL text to the caller after running it.
			string query = SqlAtt.GetUpdateQuery(this);

			sql.ExecNon(query);
			return query;
		}

		public string Insert( ISql sql )
		{
			string query = SqlAtt.GetInsertQuery(this, true, default(SqlAtt.EInsertOption));

			sql.ExecNon(query);
			return query;
		}

		public static ErIPeriod Select( ISql sql, int opId, DateTime pStart )
		{
			// For opId 12 the filter starts "op_id = 12 AND p_start = " followed by the date as
			// escaped by sql.EscDate.
			string where = "op_id = " + opId.ToString() + " AND p_start = " + sql.EscDate(pStart);
			List<ErIPeriod> list = SelectList(sql, where, true);
			// Only the first matching row is returned, and null when nothing matches.
			if( list.Count == 0 )
			{
				return null;
			}
			return list[0];
		}

		/// <summary>
		/// A null or empty where returns every row; with addWhereStatement false the text is
		/// appended after a single space, so the caller must supply its own full clause.
		/// </summary>
		public static List<ErIPeriod> SelectList( ISql sql, string? where = null, bool addWhereStatement = true )
		{
			List<ErIPeriod> list = new List<ErIPeriod>();
			string query = "SELECT er_i_period.op_id, er_i_period.p_start, er_i_period.comp_code, er_i_period.submitted, er_i_period.payment_count, er_i_period.trigger_to_operator_count, er_i_period.trigger_to_scheme_manager_count, er_i_period.inf_count, er_i_period.unaccounted_mileage_count, er_i_period.created, er_i_period.updated, er_i_period.driver_count, er_i_period.submission_count FROM er_i_period";
			if( !string.IsNullOrEmpty(where) )
			{
				if( addWhereStatement )
				{
					query = query + " WHERE " + where;
				}
				else
				{
					query = query + " " + where;
				}
			}
			int num = 0;
			using( IRtMySqlDataReader reader = sql.Exec(query) )
			{
				while( reader.Read() )
				{
					// Reset for each row so the reads walk columns 0 to 12 in the same order as
					// the SELECT list.
					num = 0;
					ErIPeriod erIPeriod = new ErIPeriod(reader.GetInt32(num++), reader.GetDateTime(num++), reader.GetStringN(num++), reader.GetString(num++), reader.GetInt32N(num++), reader.GetInt32N(num++), reader.GetInt32N(num++), reader.GetInt32N(num++), reader.GetInt32N(num++), reader.GetDateTime(num++), reader.GetDateTime(num++), reader.GetInt32N(num++), reader.GetInt32(num++));
					list.Add(erIPeriod);
				}
				// Returning inside the using block still disposes the reader after the list is
				// handed back.
				return list;
			}
		}
	}
}
