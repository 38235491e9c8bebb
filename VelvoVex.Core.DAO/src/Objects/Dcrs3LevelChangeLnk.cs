/*
 * Maps rows of dcrs3_level_change_lnk. Each row pairs a ledger_inf_id with a level_change_id as a
 * two-column primary key and carries profile, member code, points and an optional inf id. Objects
 * come either from the public constructor, which takes both key values, or from SelectList, which
 * fills the private constructor by column position. Insert and Update write through the SqlAtt
 * builders.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
   [SqlName("dcrs3_level_change_lnk", false, true)]
   public class Dcrs3LevelChangeLnk
   {
      #region Properties

      /// <summary>
      /// Primary key
      /// </summary>
      [SqlName("ledger_inf_id", true)]
      public int LedgerInfId { get; private set; }

      /// <summary>
      /// Primary key
      /// </summary>
      [SqlName("level_change_id", true)]
      public int LevelChangeId { get; set; }

      [SqlName("profile_id")]
      public int ProfileId { get; private set; }

      [SqlName("mem_code")]
      public int MemCode { get; private set; }

      [SqlName("points")]
      public decimal Points { get; private set; }

      [SqlName("inf_id")]
      public int? InfId { get; private set; }

      /// <summary>
      /// creation date
      /// </summary>
      [SqlName("created", false, false, true)]
      public DateTime Created { get; private set; }
      #endregion

      #region overrides

      /// <summary>
      /// Provides a human readable string with all field values
      /// </summary>
      public override string ToString()
      {
         // Points use the 0.0 format, so 12.36 prints as 12.4; Created is not included.
         return $"[DcrsLevelChangeLnk {nameof(LedgerInfId)}='{LedgerInfId}' {nameof(LevelChangeId)}='{LevelChangeId}' {nameof(ProfileId)}='{ProfileId}' {nameof(MemCode)}='{MemCode}' {nameof(Points)}'{Points:0.0}' {nameof(InfId)}='{InfId}' ]";
      }


      #endregion

      #region constructors

      /// <summary>
      /// New instance including the primary key values
      /// </summary>
      public Dcrs3LevelChangeLnk(
         int ledgerInfId,
         int levelChangeId,
         int profileId,
         int memCode,
         decimal points,
         int? infId
         )
      {
         // Created is not set here and stays DateTime.MinValue; only the database constructor
         // fills it.
         this.LedgerInfId = ledgerInfId;
         this.LevelChangeId = levelChangeId;
         this.ProfileId = profileId;
         this.MemCode = memCode;
         this.Points = points;
         this.InfId = infId;

      }

      /// <summary>
      /// Instance from database
      /// </summary>
      private Dcrs3LevelChangeLnk(
                  int ledgerInfId,
         int levelChangeId,
         int profileId,
         int memCode,
         decimal points,
         DateTime created,
int? infId

         )
      {
         this.LedgerInfId = ledgerInfId;
         this.LevelChangeId = levelChangeId;
         this.ProfileId = profileId;
         this.MemCode = memCode;
         this.Created = created;
         this.Points = points;
         this.InfId = infId;

      }

      #endregion

      #region IDbCrud implementation

      public string Update(ISql sql)
      {
         var query = SqlAtt.GetUpdateQuery(this);

         sql.ExecNon(query);

         return query;
      }

      public string Insert(ISql sql)
      {
         // Passes true to GetInsertQuery and, unlike Dcrs3LevelChange.Insert, reads no id back,
         // because both key values are set by the caller.
         var query = SqlAtt.GetInsertQuery(this, true);
         sql.ExecNon(query);

         return query;
      }

      #endregion

      #region static methods

      /// <summary>
      /// Performs a select by primary key.
      /// </summary>
      public static Dcrs3LevelChangeLnk? Select(ISql sql,
   int ledgerInfId,
int levelChangeId)
      {
         // Both key parts are escaped and required. This lookup queries the table directly instead
         // of going through RepoSingleton, and returns the first row or null when none matches.
         string where = $"ledger_inf_id = {sql.Esc(ledgerInfId)} AND level_change_id = {sql.Esc(levelChangeId)}";

         var list = SelectList(sql, where);
         if (list.Count == 0)
         {
            return null;
         }

         return list[0];
      }


      /// <summary>
      /// Peforms select returning all rows
      /// </summary>
      public static List<Dcrs3LevelChangeLnk> SelectList(ISql sql, string? where = null)
      {
         List<Dcrs3LevelChangeLnk> retVal = new List<Dcrs3LevelChangeLnk>();
         // Created is selected before inf_id to match the private constructor's parameter order,
         // because the values are passed positionally by index 0 to 6.
         string query = "SELECT ledger_inf_id, level_change_id, profile_id, mem_code,  points, created, inf_id FROM dcrs3_level_change_lnk";

         // A null or empty filter reads the whole table; any other text is appended verbatim after
         // WHERE.
         if (string.IsNullOrEmpty(where) == false)
         {
            query += " WHERE " + where;
         }

         int i = 0;
         using (var reader = sql.Exec(query))
            while (reader.Read())
            {
               i = 0;
               var o = new Dcrs3LevelChangeLnk(
                  reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetInt32(i++), reader.GetDecimal(i++), reader.GetDateTime(i++), reader.GetInt32N(i++)

               );

               retVal.Add(o);
            }

         return retVal;
      }

      #endregion
   }
}
