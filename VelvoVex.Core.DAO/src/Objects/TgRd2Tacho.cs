/*
 * Maps one row per terminal in tg_rd2_tacho, keyed by the terminal id string rather than a
 * generated number. A new record starts in the auth_un state, with no contact time, memory codes
 * or auth id, and is written with Insert. Update writes the current values; after construction,
 * only memory codes, contact time, ignition, motion, state, error message and the auth fields can
 * change. Protocol version and state are stored as text and converted to their enums through the
 * _protocolVersion and _state properties. Select loads one terminal's row by its id through
 * SqlAtt.
 */
using System;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName ( "tg_rd2_tacho", false )]
	public class TgRd2Tacho
	{
		[SqlName ( "terminal_id", true, true )]
		public string			TerminalId			{ get; private set; }

		[SqlName ( "comp_code", false, true )]
		public string			CompCode			{ get; private set; }

		[SqlName ( "veh_code", false, true )]
		public string			VehCode				{ get; private set; }

		[SqlName ( "veh_card", false, true )]
		public int?				VehCard				{ get; private set; }

		[SqlName ( "veh_rtid", false, true )]
		public int?				VehRtid				{ get; private set; }

		[SqlName ( "site_no", false, true )]
		public int				SiteNo				{ get; private set; }

		[SqlName ( "site_card", false, true )]
		public int?				SiteCard			{ get; private set; }

		[SqlName ( "protocol_version", false, true )]
		public string			_protocolVersion
		{
			get
			{
				return ProtocolVersion.ToString ();
			}
			// Enum.Parse throws on null or on text that names no ERd2Protocol member, so an
			// unknown stored version stops the row from loading.
			set
			{
				ProtocolVersion = (ERd2Protocol)Enum.Parse ( typeof ( ERd2Protocol ), value );
			}
		}
		public ERd2Protocol		ProtocolVersion		{ get; private set; }

		[SqlName ( "mem_code_0", false, true )]
		public int?				MemCode0			{ get; set; }

		[SqlName ( "mem_code_1", false, true )]
		public int?				MemCode1			{ get; set; }

		[SqlName ( "t_last_contact", false, true )]
		public DateTime?		TLastContact		{ get; set; }

		[SqlName ( "ignition", false, true )]
		public bool				Ignition			{ get; set; }

		[SqlName ( "motion", false, true )]
		public bool				Motion				{ get; set; }

		[SqlName ( "state", false, true )]
		public string			_state
		{
			get
			{
				return State.ToString ();
			}
			set
			{
				// Same parse rule as for the protocol: the text must name an ERd2TachoState member
				// exactly.
				State = (ERd2TachoState)Enum.Parse ( typeof ( ERd2TachoState ), value );
			}
		}
		public ERd2TachoState	State				{ get; set; }

		[SqlName ( "error_message", false, true )]
		public string			ErrorMessage		{ get; set; }

		[SqlName ( "last_auth_t", false, true )]
		public DateTime?		LastAuthT			{ get; set; }

		[SqlName ( "auth_id", false, true )]
		public int?				AuthId				{ get; set; }

		[SqlName ( "created", false, true, false, true )]
		public DateTime			Created				{ get; private set; }

		[SqlName ( "updated", false, true, false, true )]
		public DateTime			Updated				{ get; private set; }

		public override string ToString ()
		{
			return string.Format ( "[TghRd2State term='{0}' comp='{1}' state='{2}' auth='{3}' ]", TerminalId, 
																								  CompCode, 
																								  State, 
																								  AuthId == null ? "null" : AuthId.Value.ToString ()
			);
		}

		private TgRd2Tacho ( string terminalId )
		{
			this.TerminalId = terminalId;
		}

		/// <summary>
		/// vehRtid is a plain int here, so a record built this way always has VehRtid set even
		/// though the property is nullable.
		/// </summary>
		public TgRd2Tacho ( 	string 				terminalId, 
								string 				compCode, 
								string 				vehCode, 
								int? 				vehCard, 
								int 				vehRtid, 
								int 				siteNo, 
								int? 				siteCard, 
								ERd2Protocol 		protocolVersion 
								)
		{
			this.TerminalId			= terminalId;
			this.CompCode			= compCode;
			this.VehCode			= vehCode;
			this.VehCard			= vehCard;
			this.VehRtid			= vehRtid;
			this.SiteNo				= siteNo;
			this.SiteCard			= siteCard;
			this.ProtocolVersion	= protocolVersion;
			this.MemCode0			= null;
			this.MemCode1			= null;
			this.TLastContact		= null;
			this.Ignition			= false;
			this.Motion				= false;
			this.State				= ERd2TachoState.auth_un;
			this.ErrorMessage		= null;
			this.LastAuthT			= null;
			this.AuthId				= null;
		}

		public void Insert ( ISql sqlMain )
		{
			// Insert passes true to GetInsertQuery and reads no LastInsertID, since the terminal
			// id supplied by the caller already identifies the row.
			string	s = SqlAtt.GetInsertQuery ( this, true );
			sqlMain.ExecNon ( s );
		}

		public void Update ( ISql sqlMain )
		{
			string	s = SqlAtt.GetUpdateQuery ( this );
			sqlMain.ExecNon ( s );
		}

		public static TgRd2Tacho Select ( ISql sqlMain, string terminalId )
		{
			TgRd2Tacho		o	= new TgRd2Tacho ( terminalId );
			string			s	= SqlAtt.GetSelectQuery ( o );
			using (IRtMySqlDataReader r = sqlMain.Exec ( s ))
			{
				if (SqlAtt.PopulateSingle ( o, r ))
				{
					return o;
				}
			}
			// Reached only when PopulateSingle reports no row, and the reader has been disposed by
			// then.
			return null;
		}


	}
}
