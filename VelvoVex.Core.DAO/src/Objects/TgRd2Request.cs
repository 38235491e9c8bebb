/*
 * Maps rows of tg_rd2_request onto objects and back. A new request starts in the pending download
 * state and gets its id from Insert, and Update writes it back. After construction, only the
 * download state, error message and TgMicrolise value can be changed from outside. The state is
 * stored as text, and the SqlName-tagged _downloadState property converts between the column
 * string and the ERd2RequestDownloadState enum. Rows are read one at a time by id through SqlAtt,
 * or as a list by a hand-written SELECT mapped by column position.
 */
using System;
using System.Collections.Generic;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName( "tg_rd2_request", false )]
	public class TgRd2Request
	{
		[SqlName( "id", true, true )]
		public int					Id						{ get; private set; }

		[SqlName( "terminal_id", false, true )]
		public string				TerminalId				{ get; private set; }

		[SqlName( "comp_code", false, true )]
		public string				CompCode				{ get; private set; }

		[SqlName( "veh_schedule", false, true )]
		public int?					VehSchedule				{ get; private set; }

		[SqlName( "driver_schedule", false, true )]
		public int?					DriverSchedule			{ get; private set; }

		[SqlName( "download_state", false, true )]
		public string				_downloadState
		{
			get
			{
				return DownloadState.ToString ();
			}
			set
			{
				DownloadState = (ERd2RequestDownloadState)Enum.Parse ( typeof ( ERd2RequestDownloadState ), value );
			}
		}
		public ERd2RequestDownloadState	DownloadState			{ get; set; }

		[SqlName( "error_message", false, true )]
		public string				ErrorMessage			{ get; set; }

		[SqlName( "tg_microlise", false, true )]
		public int?					TgMicrolise				{ get; set; }

		[SqlName( "created", false, true, false, true )]
		public DateTime             Created					{ get; private set; }

		[SqlName( "updated", false, true, false, true )]
		public DateTime             Updated					{ get; private set; }

		private TgRd2Request ( 	int 		id, 
								string 		terminalId, 
								string 		compCode, 
								int? 		vehSchedule, 
								int? 		driverSchedule, 
								string		downloadState, 
								string		errorMessage, 
								int?		tgMicrolise, 
								DateTime	created, 
								DateTime	updated 
							 )
		{
			this.Id					= id;
			this.TerminalId			= terminalId;
			this.CompCode			= compCode;
			this.VehSchedule		= vehSchedule;
			this.DriverSchedule		= driverSchedule;
			// Goes through _downloadState so the column text is parsed into DownloadState.
			this._downloadState		= downloadState;
			this.ErrorMessage		= errorMessage;
			this.TgMicrolise		= tgMicrolise;
			this.Created			= created;
			this.Updated			= updated;
		}

		public TgRd2Request ( 	string 		terminalId, 
								string 		compCode, 
								int? 		vehSchedule, 
								int? 		driverSchedule 
							)
		{
			// Id is left at 0 until Insert, and Created and Updated stay at default(DateTime).
			this.TerminalId			= terminalId;
			this.CompCode			= compCode;
			this.VehSchedule		= vehSchedule;
			this.DriverSchedule		= driverSchedule;
			this.DownloadState		= ERd2RequestDownloadState.pending;
			this.ErrorMessage		= null;
			this.TgMicrolise		= null;
		}

		private TgRd2Request( int id )
		{
			this.Id = id;
		}


		public override string ToString ()
		{
			return string.Format ( "[TgRd2Request id='{0}' term='{1}' comp='{2}' vehSc='{3}' driverSc='{4}', state='{5}' tgm='{6}' ]", Id, 
																																	   TerminalId, 
																																	   CompCode,
																																	   VehSchedule	== null ? "null" : VehSchedule.Value.ToString (),
																																	   DriverSchedule == null ? "null" : DriverSchedule.Value.ToString (),
																																	   DownloadState,
																																	   TgMicrolise	== null ? "null" : TgMicrolise.Value.ToString ()
							);
		}

		public void Insert ( ISql sqlMain )
		{
			string	s = SqlAtt.GetInsertQuery ( this, false );
			sqlMain.ExecNon ( s );
			// Read after ExecNon so it picks up the id generated by this insert.
			Id		= (int)sqlMain.LastInsertID;

		}

		public void Update ( ISql sqlMain )
		{
			string	s = SqlAtt.GetUpdateQuery ( this );
			sqlMain.ExecNon ( s );
		}

		/// <summary>
		/// Returns null when PopulateSingle finds no row for the id.
		/// </summary>
		public static TgRd2Request Select ( ISql sqlMain, int id )
		{
			TgRd2Request	o	= new TgRd2Request ( id );
			string			s	= SqlAtt.GetSelectQuery ( o );
			using (IRtMySqlDataReader r = sqlMain.Exec ( s ))
			{
				if (SqlAtt.PopulateSingle ( o, r ))
				{
					return o;
				}
				return null;
			}
		}

		public static List<TgRd2Request> SelectList ( ISql sqlMain, string where = null )
		{
			string s		= "SELECT " +
								"id, " +
								"terminal_id, " +
								"comp_code, " +
								"veh_schedule, " +
								"driver_schedule, " +
								"download_state, " +
								"error_message, " +
								"tg_microlise, " +
								"created, " +
								"updated " +
								"FROM tg_rd2_request";
			// With no condition, every request row is returned. Otherwise the text is appended
			// unchanged after WHERE.
			if (!string.IsNullOrEmpty ( where ))
			{
				s += " WHERE " + where;
			}
			return Select_int ( sqlMain, s );
		}

		private static List<TgRd2Request> Select_int ( ISql sqlMain, string query )
		{
			List<TgRd2Request> l = new List<TgRd2Request> ();

			using (IRtMySqlDataReader r = sqlMain.Exec ( query ))
			{
				while (r.Read ())
				{
					// Column 5 is the state text, handed to the constructor as a string and parsed
					// there. The ordinals must match the SELECT list above.
					TgRd2Request	o	= new TgRd2Request (	r.GetInt32    ( 0 ), 
																r.GetString	  ( 1 ), 
																r.GetString   ( 2 ), 
																r.GetInt32N   ( 3 ), 
																r.GetInt32N   ( 4 ), 
																r.GetString   ( 5 ), 
																r.GetStringN  ( 6 ), 
																r.GetInt32N   ( 7 ),
																r.GetDateTime ( 8 ),
																r.GetDateTime ( 9 )
									);
					l.Add ( o );
				}
			}
			return l;

		}




	}
}
