/*
 * Loads and maintains a company's stage tables: each WaciStage holds its stage lines and its
 * infringement codes with points, read from waci_stage, waci_stage_line and waci_stage_infringe.
 * GetCompanyStageTables is the loading path. It reads every table, fills Infringments and
 * StageLines, works out MinStageLine, and indexes infringements by code for GetWaciStageInfringe.
 * Each WaciStageInfringe can refresh its points from lookup tables chosen by its Source, trying a
 * company value first and then a default, and writes the value it finds back through sqlPar.
 * GetLineBelow and GetLineAbove move between lines using stored pointers, falling back to the
 * nearest Line value in StageLines.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// One infringement code within a stage table, with its points; CompareTo orders these by Code.
	/// </summary>
	public class WaciStageInfringe : IComparable<WaciStageInfringe>
	{
		public int StageId { get; private set; }

		public string Code { get; private set; }

		public decimal Points { get; private set; }

		public bool InUse { get; private set; }

		public EInfringeSource Source { get; private set; }

		public string CompCode { get; private set; }

		public DateTime Created { get; private set; }

		public WaciStageInfringe (int stageId, string code, decimal points, bool inUse, string source, string compCode, DateTime created)
		{
			StageId = stageId;
			Code = code;
			Points = points;
			InUse = inUse;
			CompCode = compCode;

			// A null or empty source maps to unknown; any other text must match an EInfringeSource
			// member name exactly, or Enum.Parse throws an ArgumentException.
			if (source == null || source == string.Empty)
				Source = EInfringeSource.unknown;
			else
				Source = (EInfringeSource)Enum.Parse (typeof(EInfringeSource), source);

			Created = created;
		}

		public override string ToString ()
		{
			return string.Format ("[StageInfringe id='{0}' code='{1}' points='{2:0.0}' inUse='{3}' created='{4}']", 
				StageId, Code, Points, InUse, Created.MyDt ());
		}

		public void RefreshInfringementPoints (ISql sqlMain, ISql sqlPar)
		{
			// The wtd, driver_hours and manual sources look up fresh points; unknown and chart
			// leave Points alone; any other enum value throws.
			switch (Source) {
			
			case EInfringeSource.wtd:
				RefreshInfringementPoints_wtd (sqlMain, sqlPar);
				break;

			case EInfringeSource.driver_hours:
				RefreshInfringementPoints_dh (sqlMain, sqlPar);
				break;

			case EInfringeSource.manual:
				RefreshInfringementPoints_manual (sqlMain, sqlPar);
				break;

			case EInfringeSource.unknown:
			case EInfringeSource.chart:
				//no need to update (Live table or chart based)
				break;

			default:
				throw new Exception ("Unknown infringement source: '" + Source.ToString () + "'");
			}
		}

		private void RefreshInfringementPoints_manual (VelvoVex.Data.DataClients.Interface.ISql sqlMain, VelvoVex.Data.DataClients.Interface.ISql sqlPar)
		{
			// Manual codes carry a two-character prefix, so 'MI123' is looked up as '123'; a code
			// shorter than two characters is used whole, and a code of exactly two becomes empty.
			string codeFixed = Code; 

			if (Code.Length >= 2)
				codeFixed = Code.Substring (2);

			string query = "SELECT default_pts FROM tg_manual_inf_warn WHERE code = " + sqlMain.Esc (codeFixed); //exclude MI from manual infringements
			// A code missing from tg_manual_inf_warn leaves points null, so Points and the row stay
			// unchanged.
			decimal? points = null;
			using (IRtMySqlDataReader dr = sqlMain.Exec (query)) {
				if (dr.Read ())
					points = dr.GetDecimalN (0);
			}

			// The UPDATE runs only when a value was found and it differs from Points; it matches
			// the full prefixed Code together with source.
			if (points != null && points.Value != Points) {
				//value has changed, we need to update it!
				this.Points = points.Value;

				// InvariantCulture keeps the decimal point in the SQL text whatever the locale, so
				// 2.5 never becomes 2,5.
				sqlPar.ExecNon ("UPDATE waci_stage_infringe SET points = " + points.Value.ToString (CultureInfo.InvariantCulture) + " WHERE stage_id = " + this.StageId.ToString () +
					" AND code = " + sqlMain.Esc (Code) +
					" AND source = '" + Source.ToString () + "'");
			}
		}

		private void RefreshInfringementPoints_dh (ISql sqlMain, ISql sqlPar)
		{
			// Company points in tg_infg_pts win; otherwise the ENG default in tg_infg_list_ml_07
			// is used; if neither table has the code, Points and the row stay unchanged.
			decimal? points = null;

			string query = "SELECT pts FROM tg_infg_pts WHERE comp_code = " + sqlMain.Esc (this.CompCode) + 
				" AND code = " + sqlMain.Esc (this.Code);

			// The text is escaped with sqlMain but run on sqlPar, so both lookup tables are read
			// through sqlPar.
			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				if (dr.Read ())
					points = dr.GetDecimal (0);
			}

			if (points != null) {
				//this code specific to our company
				this.Points = points.Value;
				// Unlike the manual path, the row is rewritten whenever a value is found, even
				// when it equals Points.
				sqlPar.ExecNon ("UPDATE waci_stage_infringe SET points = " + points.Value.ToString (CultureInfo.InvariantCulture) + " WHERE stage_id = " + this.StageId.ToString () +
					" AND code = " + sqlMain.Esc (this.Code) +
					" AND source = '" + Source.ToString () + "'");
				return;
			}

			points = null;

			query = "SELECT default_pts FROM tg_infg_list_ml_07 WHERE lan = 'ENG' AND code = " + sqlMain.Esc (Code);

			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				if (dr.Read ())
					points = dr.GetDecimal (0);
			}

			if (points != null) {
				//this is the standard code which we should follow
				this.Points = points.Value;
				sqlPar.ExecNon ("UPDATE waci_stage_infringe SET points = " + points.Value.ToString (CultureInfo.InvariantCulture) + " WHERE stage_id = " + this.StageId.ToString () +
					" AND code = " + sqlMain.Esc (this.Code) +
					" AND source = '" + Source.ToString () + "'");
				return;
			}
		}

		private void RefreshInfringementPoints_wtd (VelvoVex.Data.DataClients.Interface.ISql sqlMain, VelvoVex.Data.DataClients.Interface.ISql sqlPar)
		{
			// Follows the same two-step lookup as the driver-hours path, using wtd_infg_pts and
			// then the ENG default in wtd_infg_list_ml.
			decimal? points = null;

			string query = "SELECT pts FROM wtd_infg_pts WHERE comp_code = " + sqlMain.Esc (this.CompCode) + 
				" AND code = " + sqlMain.Esc (this.Code);

			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				if (dr.Read ())
					points = dr.GetDecimal (0);
			}

			if (points != null) {
				//this code specific to our company
				this.Points = points.Value;
				sqlPar.ExecNon ("UPDATE waci_stage_infringe SET points = " + points.Value.ToString (CultureInfo.InvariantCulture) + " WHERE stage_id = " + this.StageId.ToString () +
					" AND code = " + sqlMain.Esc (this.Code) +
					" AND source = '" + Source.ToString () + "'");
				return;
			}                         

			points = null;

			query = "SELECT default_pts FROM wtd_infg_list_ml WHERE lan = 'ENG' AND code = " + sqlMain.Esc (Code);

			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				if (dr.Read ())
					points = dr.GetDecimal (0);
			}

			if (points != null) {
				//this is the standard code which we should follow
				this.Points = points.Value;
				sqlPar.ExecNon ("UPDATE waci_stage_infringe SET points = " + points.Value.ToString (CultureInfo.InvariantCulture) + " WHERE stage_id = " + this.StageId.ToString () +
					" AND code = " + sqlMain.Esc (this.Code) +
					" AND source = '" + Source.ToString () + "'");
				return;
			}
		}

		public void Insert (ISql sqlPar)
		{
			// Writes in_use as TRUE and created as NOW() whatever InUse and Created hold, and
			// Points goes in through a plain ToString().
			string query = "INSERT INTO waci_stage_infringe (stage_id, code, points, in_use, source, created) VALUES (" +
				this.StageId.ToString () + "," + sqlPar.Esc (Code) + "," + this.Points.ToString () + ",TRUE,'" + Source.ToString () + "',NOW())";
			sqlPar.ExecNon (query);

			// Created is read back so that it holds the database clock value; the row is found by
			// stage_id and code, the same key that Delete and UpdateFlags use.
			query = "SELECT created FROM waci_stage_infringe WHERE stage_id = " +
				this.StageId.ToString () + " AND code = " + sqlPar.Esc (Code);
			Created = sqlPar.ExecScDateTime (query);
		}

		public void Delete (ISql sqlPar)
		{
			string query = "DELETE FROM waci_stage_infringe WHERE stage_id = " +
				this.StageId.ToString () + " AND code = " + sqlPar.Esc (Code);
			sqlPar.ExecNon (query);
		}

		public void UpdateFlags (ISql sqlPar, bool inUse, decimal? points = null)
		{
			// InUse changes in memory before the write; a points value goes only to the database
			// and leaves the Points property unchanged.
			InUse = inUse;

			string query = "UPDATE waci_stage_infringe SET in_use = " + sqlPar.Esc (InUse);
			if (points != null)
				query += ", points = " + sqlPar.Esc (points);

			query += " WHERE stage_id = " + this.StageId.ToString () + " AND code = " + sqlPar.Esc (Code);

			sqlPar.ExecNon (query);
		}

		public static List<WaciStageInfringe> GetItems (ISql sqlPar, int stageId, string compCode)
		{
			List<WaciStageInfringe> lWaciStageInfringe = new List<WaciStageInfringe> ();

			// IFNULL turns a null source into an empty string, which the constructor maps to
			// unknown.
			string query = "SELECT code, points, in_use, IFNULL(source,''), created FROM waci_stage_infringe WHERE stage_id = " + stageId.ToString ();

			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				while (dr.Read ()) {
					lWaciStageInfringe.Add (new WaciStageInfringe (stageId, dr.GetString (0), dr.GetDecimal (1), dr.GetBoolean (2), dr.GetString (3), compCode, dr.GetDateTime(4)));
				}
			}

			return lWaciStageInfringe;
		}

		public static List<WaciStageInfringe> GetManualInfringements (ISql sqlMain, string compCode, int stageId)
		{
			List<WaciStageInfringe> lWaciStageInfringe = new List<WaciStageInfringe> ();

			// Builds in-memory infringements from rows of tg_manual_inf_warn that are not deleted
			// and have prefix MI; each code gets 'MI' prepended, is marked in use with source
			// manual, and nothing is written.
			string query = "SELECT code, default_pts, created FROM tg_manual_inf_warn WHERE comp_code = " + sqlMain.Esc (compCode) + " AND deleted = FALSE AND code_prefix = 'MI'";

			using (IRtMySqlDataReader dr = sqlMain.Exec (query)) {
				while (dr.Read ()) {
					string code = "MI" + dr.GetString (0);
					WaciStageInfringe stageInfringe = new WaciStageInfringe (stageId, code, dr.GetDecimal (1), true, "manual", compCode, dr.GetDateTime(2));
					lWaciStageInfringe.Add (stageInfringe);
				}
			}

			return lWaciStageInfringe;
		}

		public int CompareTo (WaciStageInfringe other)
		{
			// string.CompareTo compares using the current culture, so the sort order can vary
			// between locales.
			return Code.CompareTo (other.Code);
		}
	}

	/// <summary>
	/// Represents one of several tables of stages reached by an individual in an HC
	/// </summary>
	public class WaciStage
	{
		/// <summary>
		/// Indexes Infringments by code; it is filled by GetCompanyStageTables and
		/// ReloadInfringements, and Dictionary.Add throws if one table lists the same code twice.
		/// </summary>
		private Dictionary<string, WaciStageInfringe> _htInfringe;

		public int Id { get; private set; }

		public string CompCode { get; private set; }

        public string Descript { get; private set; }

		/// <summary>
		/// All the infringements against each code - used to look up when formulating full stage table
		/// </summary>
		public List<WaciStageInfringe> Infringments { get; set; }

		/// <summary>
		/// The entries which go to build a WACI stage table
		/// </summary>
		public List<WaciStageLine> StageLines { get; private set; }

		/// <summary>
		/// The lowest stage line in the stage.   (So the base level almost always)
		/// </summary>
		public decimal? MinStageLine { get; private set; }

		/// <summary>
		/// StageLines and Infringments stay null after construction, so methods that walk them need
		/// a table loaded by GetCompanyStageTables.
		/// </summary>
		public WaciStage (int id, string compCode, string descript)
		{
			Id = id;
			CompCode = compCode;
			Descript = descript;
			MinStageLine = null;
			_htInfringe = new Dictionary<string, WaciStageInfringe> ();
		}

		public override string ToString () {
			return string.Format("[WaciStage id='{0}' comp='{1}' desc='{2}' lines='{3}' infringes='{4}' ]",
                Id, CompCode, Descript, StageLines == null ? "null" : StageLines.Count.ToString (), 
				Infringments == null ? "null": Infringments.Count.ToString ());
		}

		/// <summary>
		/// Returns null for a code that is not in the index, rather than throwing.
		/// </summary>
		public WaciStageInfringe GetWaciStageInfringe (string code)
		{
			if (_htInfringe.ContainsKey (code))
				return _htInfringe [code];

			return null;
		}

		/// <summary>
		/// Does a linear scan for an exact Line match and returns null when no line sits at that
		/// level.
		/// </summary>
		public WaciStageLine GetWaciStageLine (decimal level) {
			foreach (WaciStageLine line in StageLines) {
				if (line.Line == level)
					return line;
			}

			return null;
		}

		public void DeleteStageLines (ISql sqlPar) {
			
			// The database rows are deleted first, then the in-memory list is cleared to match.
			sqlPar.ExecNon ("DELETE FROM waci_stage_line WHERE stage_id = " + Id.ToString ());
			StageLines.Clear ();
		}

		public decimal? GetLineBelow (decimal stageLine, bool useLevelPointer = true) {
			if (useLevelPointer) {
				WaciStageLine line = GetWaciStageLine (stageLine);

				if (line == null)
					throw new MemberOnBadStageException (string.Format ("Non-existent stage line passed.  (stage_id='{0}', line='{1:0.000}')", Id, stageLine));
				
				if (line.LineDown != null)
					return line.LineDown.Value;
			}

			//first time, search for what the line is now...
			decimal? ret = null;

			foreach (WaciStageLine lineSearch in StageLines) {
				if (lineSearch.Line >= stageLine)
					continue;

				if (ret == null)
					ret = lineSearch.Line;
				else {
					if (ret.Value < lineSearch.Line)
						ret = lineSearch.Line;
				}
			}


			return ret;
		}

		public decimal? GetLineAbove (decimal stageLine) {
			WaciStageLine line = GetWaciStageLine (stageLine);

			if (line == null)
				throw new MemberOnBadStageException (string.Format ("Non-existent stage line passed.  (stage_id='{0}', line='{1:0.000}')", Id, stageLine));
			
			if (line.LineUp != null)
				return line.LineUp.Value;

			decimal? ret;
			ret = null;

			foreach (WaciStageLine lineSearch in StageLines) {

				//skip ones we don't want...
				if (lineSearch.Line <= stageLine)
					continue;

				if (ret == null)
					ret = lineSearch.Line;
				else {
					if (ret.Value > lineSearch.Line)
						ret = lineSearch.Line;
				}
			}

			return ret;
		}

		public void AddStageLine (ISql _sqlPar, decimal line, decimal? pointsToNext, decimal freePoints, int? cleanMonthsToPrev,
                                  int? proc, string compCode, decimal? lineDown, decimal? lineUp, ECleanPolicy cleanPolicy)
		{
			// The line is inserted into the database before it joins the list; Sort then reorders
			// StageLines using WaciStageLine's default comparer.
			WaciStageLine stageLine = new WaciStageLine (Id, line, pointsToNext, freePoints, cleanMonthsToPrev, proc, compCode, lineDown, lineUp, cleanPolicy);
			stageLine.Insert (_sqlPar);

			StageLines.Add (stageLine);
			StageLines.Sort ();
		}

		public static List<WaciStage> GetCompanyStageTables (ISql sqlPar, string compCode)
		{
			List<WaciStage> l = new List<WaciStage> ();

			string query = "SELECT id, descript FROM waci_stage WHERE comp_code = " + sqlPar.Esc (compCode);
			using (IRtMySqlDataReader dr = sqlPar.Exec (query)) {
				while (dr.Read ()) {
					WaciStage stage = new WaciStage (dr.GetInt32 (0), compCode, dr.GetString (1));
					l.Add (stage);
				}
			}

			// A company with no tables throws NoStageTableException, naming the company and the
			// database host returned by SELECT @@hostname.
			if (l.Count == 0)
				throw new NoStageTableException ("Company '{0}' has no stage tables.  (DB: '{1}')", compCode, sqlPar.ExecScString ("SELECT @@hostname"));

			// This loop runs after the reader above has been disposed, so its nested queries on
			// sqlPar do not overlap it.
			foreach (WaciStage stageTabe in l) {
				stageTabe.Infringments = WaciStageInfringe.GetItems (sqlPar, stageTabe.Id, compCode);
				stageTabe.StageLines = WaciStageLine.GetLines (sqlPar, stageTabe.Id, compCode);
               
				for (int i = 0; i < stageTabe.StageLines.Count; i++) {
					if (stageTabe.MinStageLine == null)
						stageTabe.MinStageLine = stageTabe.StageLines [i].Line;
					else {
						if (stageTabe.StageLines [i].Line < stageTabe.MinStageLine)
							stageTabe.MinStageLine = stageTabe.StageLines [i].Line;
					}
				}
				
				foreach (WaciStageInfringe sinf in stageTabe.Infringments)
					stageTabe._htInfringe.Add (sinf.Code, sinf);
			}

            return l;
		}

		public void ReloadInfringements (ISql sqlPar)
		{
			// The existing list object is cleared and refilled, so holders of the Infringments
			// reference see the new contents; the index is then rebuilt to match.
			Infringments.Clear ();
			Infringments.AddRange (WaciStageInfringe.GetItems (sqlPar, this.Id, this.CompCode));

			this._htInfringe.Clear ();
			foreach (WaciStageInfringe sinf in Infringments) {
				_htInfringe.Add (sinf.Code, sinf);
			}
		}
	}
}
