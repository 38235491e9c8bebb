/*
 * Maps rows of dcrs3_metric, each holding a RecId, a name and a description, and reads and writes
 * them through ISql with SQL built from SqlName attributes. A new metric gets its RecId from the
 * database on Insert, while SelectList rebuilds loaded rows through the private constructor by
 * column position.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
   [SqlName("dcrs3_metric", false, true, false)]
    public class Dcrs3Metric : IDbCrud
   {
      [SqlName("rec_id", true, true)]
      public int RecId { get; private set; }

      [SqlName("name", false, true, false)]
      public string Name { get; private set; }

      [SqlName("description", false, true, false)]
      public string Description { get; private set; }

      public override string ToString()
      {
         return $"[Dcrs3Metric RecId='{this.RecId}' Name='{this.Name}' Description='{this.Description}' ]";
      }

      public string ToString_PrimaryKey()
      {
         return $"[PK RecId='{this.RecId}' ]";
      }

      /// <summary>
      /// RecId stays 0 here until Insert fills it in.
      /// </summary>
      public Dcrs3Metric(string name, string description)
      { 
         this.Name=name;
         this.Description=description;
      }
      private Dcrs3Metric(int recId, string name, string description)
      { 
               this.RecId=recId;
               this.Name=name;
               this.Description=description;
      }
      
      public string Update(ISql sql)
      {
         var query = SqlAtt.GetUpdateQuery(this);
         sql.ExecNon(query);
         return query;
      }

      public string Insert(ISql sql)
      {

         // false is passed where Dcrs3MemSumLatest.Insert passes true, and RecId is then taken
         // from sql.LastInsertID cast to int, so the object carries its new key after this call.
         var query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
         sql.ExecNon(query);
         RecId = (int)sql.LastInsertID;
         return query;
      }



      /// <summary>
      /// Returns null when no row has this rec_id, otherwise the first match.
      /// </summary>
      public static Dcrs3Metric Select(ISql sql, int recId)
      {
         var where = "rec_id = " + sql.Esc(recId);
         var items = Dcrs3Metric.SelectList(sql, where);
         if (items.Count == 0) return null;
         return (items[0]);
      }

      public static List<Dcrs3Metric> SelectList(ISql sql, string where = null)
      {
         var items = new List<Dcrs3Metric>();

         string query = "SELECT rec_id, name, description FROM dcrs3_metric";

         if (!string.IsNullOrEmpty(where))
            query += " WHERE " + where;
         int i = 0;
         using (var reader = sql.Exec(query))
         {
            while (reader.Read())
            {
               i = 0;
                   // Columns are read by position in the SELECT order rec_id, name, description,
                   // which matches the private constructor's parameters.
                   items.Add(new Dcrs3Metric(reader.GetInt32( i++), reader.GetString( i++), reader.GetString( i++) ));
            }
         }
         return items;
      }
      
      
      
   }
}
