/*
 * Maps rows of the tg_rd2_comp_card table onto objects and back. A card is built with the public
 * constructor and written with Insert, which then takes the new row id. Update later rewrites the
 * row. Both build their SQL from the SqlName attributes through SqlAtt. Reading goes two ways:
 * Select seeds a bare object with an id and lets SqlAtt fill it, while SelectList and
 * SelectForCompany run a hand-written SELECT and map each column by position.
 */
using System;
using System.Collections.Generic;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName( "tg_rd2_comp_card", false )]
	public class TgRd2CompCard
	{
		[SqlName( "id", true, true )]
		public int			Id					{ get; private set; }

		[SqlName( "card_no", false, true )]
		public string		CardNo				{ get; set; }

		[SqlName( "card_no_from_data", false, true )]
		public string		CardNoFromData		{ get; set; }

		[SqlName( "comp_code", false, true )]
		public string		CompCode			{ get; private set; }

		[SqlName( "t_first_seen", false, true )]
		public DateTime?	TFirstSeen			{ get; set; }

		[SqlName( "t_last_seen", false, true )]
		public DateTime?	TLastSeen			{ get; set; }

		[SqlName( "restricted", false, true )]
		public bool			Restricted			{ get; set; }

		[SqlName( "start_date", false, true )]
		public DateTime?	StartDate			{ get; set; }

		[SqlName( "expiry_date", false, true )]
		public DateTime?	ExpiryDate			{ get; set; }

		[SqlName( "lock_terminal", false, true )]
		public string		LockTerminal		{ get; set; }

		[SqlName( "lock_auth_id", false, true )]
		public int?			LockAuthId			{ get; set; }

		[SqlName( "lock_t", false, true )]
		public DateTime?	LockT				{ get; set; }

		[SqlName( "created", false, true, false, true )]
		public DateTime		Created				{ get; private set; }

		[SqlName( "updated", false, true, false, true )]
		public DateTime		Updated				{ get; private set; }

		/// <summary>
		/// Key-only constructor used by Select. It sets Id and leaves every other property at its
		/// default, so SqlAtt can build the query from it and then populate it.
		/// </summary>
		private TgRd2CompCard ( int Id )
		{
			this.Id = Id;
		}

		/// <summary>
		/// Full constructor used by SelectList_int. Its parameter order follows the column order of
		/// the SELECT in SelectList, from id at ordinal 0 to updated at ordinal 13.
		/// </summary>
		private TgRd2CompCard	( 	int 			id, 
									string			cardNo, 
									string			cardNoFromData, 
									string			compCode, 
									DateTime?		tfirstSeen, 
									DateTime?		tLastSeen, 
									bool			restricted, 
									DateTime?		startDate, 
									DateTime?		expiryDate, 
									string			lockTerminal, 
									int?			lockAuthId, 
									DateTime?		lockT, 
									DateTime		created, 
									DateTime		updated
								)
		{
			this.Id					= id;
			this.CardNo				= cardNo;
			this.CardNoFromData		= cardNoFromData;
			this.CompCode			= compCode;
			this.TFirstSeen			= tfirstSeen;
			this.TLastSeen			= tLastSeen;
			this.Restricted			= restricted;
			this.StartDate			= startDate;
			this.ExpiryDate			= expiryDate;
			this.LockTerminal		= lockTerminal;
			this.LockAuthId			= lockAuthId;
			this.LockT				= lockT;
			this.Created			= created;
			this.Updated			= updated;
		}

		/// <summary>
		/// Builds a card that is not yet stored. Id is 0 until Insert sets it, and the data card
		/// number, validity dates and lock fields all start null. Created and Updated keep
		/// default(DateTime).
		/// </summary>
		public TgRd2CompCard	( 	string 			cardNo, 
									string 			compCode, 
									DateTime?		tfirstSeen, 
									DateTime?		tLastSeen, 
									bool			restricted
								)
		{
			this.Id					= 0;
			this.CardNo				= cardNo;
			this.CardNoFromData		= null;
			this.CompCode			= compCode;
			this.TFirstSeen			= tfirstSeen;
			this.TLastSeen			= tLastSeen;
			this.Restricted			= restricted;
			this.StartDate			= null;
			this.ExpiryDate			= null;
			this.LockTerminal		= null;
			this.LockAuthId			= null;
			this.LockT				= null;
		}

		/// <summary>
		/// Each nullable field prints as the literal null when it has no value. CardNoFromData,
		/// Restricted, StartDate, Created and Updated are left out of the text.
		/// </summary>
		public override string ToString ()
		{
			return	string.Format ( "[TgRd2CompCard id='{0}' cardNo='{1}' compCode='{2}' first='{3}' last='{4}' expiry='{5}' lockTerm='{6}' lockAuth='{7}' lockT='{8}' ]",	Id,
																																											CardNo,
																																											CompCode,
																																											TFirstSeen == null 	? "null"	: TFirstSeen.Value.MyDt (),
																																											TLastSeen == null   ? "null"    : TLastSeen.Value.MyDt (),
																																											ExpiryDate == null	? "null"	: ExpiryDate.Value.MyDate (),
																																											LockTerminal == null ? "null"	: LockTerminal,
																																											LockAuthId == null  ? "null"	: LockAuthId.Value.ToString (),
																																											LockT == null       ? "null"    : LockT.Value.MyDt ()
							);
		}


		public void Insert ( ISql sqlMain )
		{
			string	s = SqlAtt.GetInsertQuery ( this, false );
			sqlMain.ExecNon ( s );
			// ExecNon must run first, because LastInsertID is read from the same ISql right after
			// it and cast to int to become this card's Id.
			Id		= (int)sqlMain.LastInsertID;

		}

		public void Update ( ISql sqlMain )
		{
			string	s = SqlAtt.GetUpdateQuery ( this );
			sqlMain.ExecNon ( s );
		}

		/// <summary>
		/// Returns a new card for the given id, or null when PopulateSingle reports no row. The
		/// reader is disposed in either case, and this instance is left untouched.
		/// </summary>
		public TgRd2CompCard Select ( ISql sqlMain, int id )
		{
			TgRd2CompCard o		= new TgRd2CompCard ( id );
			string s			= SqlAtt.GetSelectQuery ( o );
			using (IRtMySqlDataReader r = sqlMain.Exec ( s ))
			{
				if (SqlAtt.PopulateSingle ( o, r ))
				{
					return o;
				}
				return null;
			}
		}

		public static List<TgRd2CompCard> SelectForCompany ( ISql sqlMain, string compCode )
		{
			// The company code goes through sqlMain.Esc before it is spliced into the WHERE text.
			return SelectList ( sqlMain, "comp_code = " + sqlMain.Esc ( compCode ) );
		}

		public static List<TgRd2CompCard> SelectList ( ISql sqlMain, string where = null )
		{
			string s		= "SELECT " +
								"id, " +
								"card_no, " +
								"card_no_from_data, " +
								"comp_code, " +
								"t_first_seen, " +
								"t_last_seen, " +
								"restricted, " +
								"start_date, " +
								"expiry_date, " +
								"lock_terminal, " +
								"lock_auth_id, " +
								"lock_t, " +
								"created, " +
								"updated " +
								"FROM " +
								"tg_rd2_comp_card";
			// A null or empty where returns every row of the table. Any other text is appended
			// after WHERE exactly as given, so callers must supply a complete condition.
			if (!string.IsNullOrEmpty ( where ))
			{
				s += " WHERE " + where;
			}
			return SelectList_int ( sqlMain, s );
		}

		private static List<TgRd2CompCard> SelectList_int ( ISql sqlMain, string query )
		{
			List<TgRd2CompCard> l = new List<TgRd2CompCard> ();

			using (IRtMySqlDataReader r = sqlMain.Exec ( query ))
			{
				while (r.Read ())
				{
					// These ordinals must stay in step with the column list in SelectList.
					// Ordinals 2, 9, 10 and 11 use the nullable readers, while 12 and 13 are read
					// as plain DateTime. A query with no rows gives an empty list.
					TgRd2CompCard o = new TgRd2CompCard ( 	r.GetInt32    ( 0 ),
															r.GetString   ( 1 ),
															r.GetStringN  ( 2 ),
															r.GetString   ( 3 ),
															r.GetDateTimeN( 4 ),
															r.GetDateTimeN( 5 ),
															r.GetBoolean  ( 6 ),
															r.GetDateTimeN( 7 ),
															r.GetDateTimeN( 8 ),
															r.GetStringN  ( 9 ),
															r.GetInt32N   (10 ),
															r.GetDateTimeN(11 ),
															r.GetDateTime ( 12 ),
															r.GetDateTime ( 13 )
														);
					l.Add ( o );
				}
			}
			return l;

		}


	}
}
