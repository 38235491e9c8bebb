/*
 * Maps rows of tg_rd2_trep. Each row carries a RequestId, a byte TrepId and an optional slot and
 * activity date. A new row starts pending with no data and zero attempts, and takes its generated
 * id from Insert. Update writes back the state, error text, data bytes and attempt count. The
 * state column holds text, converted through _downloadState to ERd2TrepDownloadState. Select reads
 * one row by id through SqlAtt, and SelectList reads many by a hand-written SELECT mapped by
 * column position.
 */
using System;
using System.Collections.Generic;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName ( "tg_rd2_trep", false )]
	public class TgRd2Trep
	{
		[SqlName ( "id", true, true )]
		public int                  Id                      { get; private set; }

		[SqlName ( "request_id", false, true )]
		public int                  RequestId               { get; private set; }

		[SqlName ( "trep_id", false, true )]
		public byte                 TrepId                  { get; private set; }

		[SqlName ( "slot_no", false, true )]
		public byte?            	SlotNo                  { get; private set; }

		[SqlName ( "act_date", false, true )]
		public DateTime?            ActDate                 { get; private set; }

		[SqlName ( "download_state", false, true )]
		public string               _downloadState
		{
			get
			{
				return DownloadState.ToString ();
			}
			set
			{
				// Enum.Parse throws on null or on text that is not an ERd2TrepDownloadState member
				// name, so such a row cannot be loaded.
				DownloadState = (ERd2TrepDownloadState)Enum.Parse ( typeof ( ERd2TrepDownloadState ), value );
			}
		}
		public ERd2TrepDownloadState DownloadState			{ get; set; }

		[SqlName ( "error_message", false, true )]
		public string               ErrorMessage            { get; set; }

		[SqlName ( "trep_data", false, true )]
		public byte[]               TrepData                { get; set; }

		[SqlName ( "attempt", false, true )]
		public int                  Attempt                 { get; set; }

		[SqlName ( "created", false, true, false, true )]
		public DateTime             Created                 { get; private set; }

		[SqlName ( "updated", false, true, false, true )]
		public DateTime             Updated                 { get; private set; }

		private TgRd2Trep ( 	int 		id, 
								int 		requestId, 
								byte		trepId, 
								byte?		slotNo, 
								DateTime?	actDate, 
								string		downloadState, 
								string		errorMessage, 
								byte[]		trepData, 
								int			attempt, 
								DateTime	created, 
								DateTime	updated 
							)
		{
			this.Id					= id;
			this.RequestId			= requestId;
			this.TrepId				= trepId;
			this.SlotNo				= slotNo;
			this.ActDate			= actDate;
			// Assigned through _downloadState so the stored text becomes the enum value.
			this._downloadState		= downloadState;
			this.ErrorMessage		= errorMessage;
			this.TrepData			= trepData;
			this.Attempt			= attempt;
			this.Created			= created;
			this.Updated			= updated;
		}

		public TgRd2Trep ( 	int 		requestId, 
							byte		trepId, 
							byte?		slotNo, 
							DateTime?	actDate 
							)
		{
			// Id stays 0 until Insert, while TrepData starts null and Attempt starts at 0 for a
			// fresh row.
			this.RequestId			= requestId;
			this.TrepId				= trepId;
			this.SlotNo				= slotNo;
			this.ActDate			= actDate;
			this.DownloadState		= ERd2TrepDownloadState.pending;
			this.ErrorMessage		= null;
			this.TrepData			= null;
			this.Attempt			= 0;
		}

		private TgRd2Trep ( int id )
		{
			this.Id = id;
		}

		public override string ToString ()
		{
			// TrepId, error text, data and attempt count are not shown, and the activity date goes
			// through MyDate.
			return string.Format ( "[TgRd2Trep id='{0}' request='{1}' slot='{2}' actDate='{3}' state='{4}' ]", Id, 
																											   RequestId, 
																											   SlotNo == null ? "null" : SlotNo.Value.ToString (),
																											   ActDate == null ? "null" : ActDate.Value.MyDate (),
																											   DownloadState
							);
		}


		public void Insert ( ISql sqlMain )
		{
			string	s = SqlAtt.GetInsertQuery ( this, false );
			sqlMain.ExecNon ( s );
			// Taken after ExecNon so it is the id this insert generated.
			Id		= (int)sqlMain.LastInsertID;

		}

		public void Update ( ISql sqlMain )
		{
			string	s = SqlAtt.GetUpdateQuery ( this );
			sqlMain.ExecNon ( s );
		}

		public static TgRd2Trep Select ( ISql sqlMain, int id )
		{
			TgRd2Trep	o	= new TgRd2Trep ( id );
			string		s	= SqlAtt.GetSelectQuery ( o );
			using (IRtMySqlDataReader r = sqlMain.Exec ( s ))
			{
				if (SqlAtt.PopulateSingle ( o, r ))
				{
					return o;
				}
				return null;
			}
		}


		public static List<TgRd2Trep> SelectList ( ISql sqlMain, string where = null )
		{
			string s		= "SELECT " +
								"id, " +
								"request_id, " +
								"trep_id, " +
								"slot_no, " +
								"act_date, " +
								"download_state, " +
								"error_message, " +
								"trep_data, " +
								"attempt, " +
								"created, " +
								"updated " +
								"FROM tg_rd2_trep";
			// No condition returns every row. Any other text is appended after WHERE as given.
			if (!string.IsNullOrEmpty ( where ))
			{
				s += " WHERE " + where;
			}
			return Select_int ( sqlMain, s );
		}

		private static List<TgRd2Trep> Select_int ( ISql sqlMain, string query )
		{
			List<TgRd2Trep> l = new List<TgRd2Trep> ();

			using (IRtMySqlDataReader r = sqlMain.Exec ( query ))
			{
				while (r.Read ())
				{
					// The ordinals follow the SELECT list. Ordinal 2 is read as a byte, and 3, 4,
					// 6 and 7 go through the nullable readers to match the nullable slot, date,
					// error text and data properties.
					TgRd2Trep	o	= new TgRd2Trep (	r.GetInt32   ( 0 ), 
														r.GetInt32   ( 1 ),
														r.GetByte    ( 2 ),
														r.GetByteN   ( 3 ), 
														r.GetDateTimeN ( 4 ), 
														r.GetString  ( 5 ), 
														r.GetStringN ( 6 ), 
														r.GetBlobN   ( 7 ), 
														r.GetInt32   ( 8 ),
														r.GetDateTime( 9 ),
														r.GetDateTime( 10 )
									);
					l.Add ( o );
				}
			}
			return l;

		}

	}
}
