/*
 * Maps each row of rk_input onto an object and reads and writes rows through an ISql connection.
 * Three columns are stored as text behind enum properties. transaction_type and processed use the
 * enum descriptions through EnumExtension, while prov_interface uses the plain member name through
 * ToString and Enum.Parse, so renaming an EProvenance member changes what is stored and what can
 * be read back. SelectList builds objects through the string-typed constructor, which routes the
 * text through the underscore properties. Insert stores the generated id in Id after running the
 * SqlAtt statement.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Diagnostics;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("rk_input", false, true, false, false, false)]
	public class RkInput
	{
		public enum ETransactionType
		{
			[Description("insert")]
			insert,
			[Description("delete")]
			delete,
		}

		public enum EProcessed
		{
			/// <summary>
			/// The @ prefix lets the C# keyword serve as a member name; the stored text is still
			/// new.
			/// </summary>
			[Description("new")]
			@new,
			[Description("success")]
			success,
			[Description("fail")]
			fail,
		}

		[SqlName("id", true, true, false, false, false)]
		public int Id { get; private set; }
		
		[SqlName("t", false, true, false, false, false)]
		public DateTime T { get; set; }
		
		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode { get; set; }
		
		[SqlName("t_write", false, true, false, false, false)]
		public DateTime TWrite { get; set; }
		
		[SqlName("metric_item_id", false, true, false, false, false)]
		public int MetricItemId { get; set; }
		
		[SqlName("transaction_type", false, true, false, false, false)]
		public string _transactionType { get => TransactionType.GetEnumDescription(); set => TransactionType = (ETransactionType)EnumExtension.Parse(typeof(ETransactionType), value); }

		public ETransactionType TransactionType { get; set; }
		
		[SqlName("not_used", false, true, false, false, false)]
		public bool NotUsed { get; set; }
		
		[SqlName("item_count", false, true, false, false, false)]
		public int ItemCount { get; set; }
		
		[SqlName("points_user", false, true, false, false, false)]
		public decimal? PointsUser { get; set; }
		
		[SqlName("illegal_user", false, true, false, false, false)]
		public bool? IllegalUser { get; set; }
		
		[SqlName("notes", false, true, false, false, false)]
		public string Notes { get; set; }
		
		/// <summary>
		/// Enum.Parse matches names case-sensitively by default and throws ArgumentException for
		/// text that is neither a member name nor a number.
		/// </summary>
		[SqlName("prov_interface", false, true, false, false, false)]
		public string _provInterface { get => ProvInterface.ToString(); set => ProvInterface = (EProvenance)Enum.Parse(typeof(EProvenance), value); }
		public EProvenance ProvInterface { get; set; }

		[SqlName("prov_orig_id", false, true, false, false, false)]
		public Int64? ProvOrigId { get; set; }

		[SqlName("prov_system", false, true, false, false, false)]
		public string ProvSystem { get; set; }
		
		[SqlName("processed", false, true, false, false, false)]
		public string _processed { get => Processed.GetEnumDescription(); set => Processed = (EProcessed)EnumExtension.Parse(typeof(EProcessed), value); }

		public EProcessed Processed { get; set; }

		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set;}

		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format("[RkInput Id='{0}' T='{1}' MemCode='{2}' MetricItemId='{3}' TransactionType='{4}' NotUsed='{5}' ItemCount='{6}' PointsUser='{7}' IllegalUser='{8}' Notes='{9}' ProvInterface='{10}' ProvOrigId='{11}' ProvSystem='{12}' Processed='{13}' Created='{14}' TWrite='{15}' ]", Id, T.MyDt(), MemCode, MetricItemId, TransactionType, NotUsed, ItemCount, PointsUser, IllegalUser, Notes, ProvInterface, ProvOrigId, ProvSystem, Processed, Created.MyDt(), TWrite.MyDt());
		}

		/// <summary>
		/// Every property keeps its default. TransactionType is insert and Processed is new,
		/// because both are their enums' first members, and the dates are DateTime.MinValue.
		/// </summary>
		public RkInput() { }

		/// <summary>
		/// Only Id is set; all other properties keep the defaults described for the parameterless
		/// constructor.
		/// </summary>
		public RkInput(int id)
		{
			Id = id;
		}

		/// <summary>
		/// SelectList uses this constructor. tWrite comes fourth here even though t_write is the
		/// last column in the SELECT.
		/// </summary>
		public RkInput(int id, DateTime t, int memCode, DateTime tWrite, int metricItemId, string transactionType, bool notUsed, int itemCount, decimal? pointsUser, bool? illegalUser, string notes, string provInterface, Int64? provOrigId, string provSystem, string processed, DateTime created)
		{
			Id = id;
			T = t;
			MemCode = memCode;
			TWrite = tWrite;
			MetricItemId = metricItemId;
			_transactionType = transactionType;
			NotUsed = notUsed;
			ItemCount = itemCount;
			PointsUser = pointsUser;
			IllegalUser = illegalUser;
			Notes = notes;
			_provInterface = provInterface;
			ProvOrigId = provOrigId;
			ProvSystem = provSystem;
			_processed = processed;
			Created = created;
		}

		/// <summary>
		/// Takes the same fields as the string form, but assigns the enum values directly without
		/// parsing.
		/// </summary>
		public RkInput(int id, DateTime t, int memCode, DateTime tWrite, int metricItemId, ETransactionType transactionType, bool notUsed, int itemCount, decimal? pointsUser, bool? illegalUser, string notes, EProvenance provInterface, Int64? provOrigId, string provSystem, EProcessed processed, DateTime created)
		{
			Id = id;
			T = t;
			MemCode = memCode;
			TWrite = tWrite;
			MetricItemId = metricItemId;
			TransactionType = transactionType;
			NotUsed = notUsed;
			ItemCount = itemCount;
			PointsUser = pointsUser;
			IllegalUser = illegalUser;
			Notes = notes;
			ProvInterface = provInterface;
			ProvOrigId = provOrigId;
			ProvSystem = provSystem;
			Processed = processed;
			Created = created;
		}

		/// <summary>
		/// Hands the whole object to SqlAtt, runs the update and returns the SQL text.
		/// </summary>
		public string Update(ISql sqlMain)
		{
			var q = SqlAtt.GetUpdateQuery(this);
			sqlMain.ExecNon(q);
			return q;
		}

		public string Insert(ISql sqlMain)
		{
			// Passing false keeps Id out of the insert. The generated id is read back afterwards,
			// so Id is valid only after this call returns.
			var q = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.standard);
			sqlMain.ExecNon(q);
			Id = (int)sqlMain.LastInsertID;
			return q;
		}


		public static RkInput Select(ISql sqlMain, int id)
		{
			// Returns the first row with this id, or null when none exists.
			var where = @"id = " + id.ToString();
			var list = SelectList(sqlMain, where);
			if (list.Count == 0)
			{
				return null;
			}
			else
			{
				return list[0];
			}
		}

		public static List<RkInput> SelectList(ISql sqlMain, string where = null)
		{
			var ret = new List<RkInput>();

			// This column order and the fixed reader positions in the loop must change together;
			// t_write sits last, at position 15.
			string q = @"SELECT id, t, mem_code, metric_item_id, transaction_type, not_used, item_count, points_user, illegal_user, notes, prov_interface, prov_orig_id, prov_system, processed, created, t_write FROM rk_input";

			if (!string.IsNullOrEmpty(where))
			{
				q += @" WHERE " + where;
			}

			using (var mdr = sqlMain.Exec(q))
			{
				while (mdr.Read())
				{

					// Columns are read by fixed positions rather than a running index. For
					// example, mdr.GetDateTime(15) fills tWrite, the constructor's fourth
					// argument. Positions 7, 8 and 11 use the nullable getters for points_user,
					// illegal_user and prov_orig_id.
					var item = new RkInput(mdr.GetInt32(0), mdr.GetDateTime(1), mdr.GetInt32(2), mdr.GetDateTime(15), mdr.GetInt32(3), mdr.GetString(4), mdr.GetBoolean(5), mdr.GetInt32(6), mdr.GetDecimalN(7), mdr.GetBooleanN(8), mdr.GetString(9), mdr.GetString(10), mdr.GetInt64N(11), mdr.GetString(12), mdr.GetString(13), mdr.GetDateTime(14));
					ret.Add(item);
				}
			}

			return ret;
		}
	}
}
