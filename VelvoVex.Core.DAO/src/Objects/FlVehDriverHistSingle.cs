/*
 * Maps rows of the fl_veh_driver_hist_single table to objects and writes them back. SelectList
 * reads rows and builds each one through the private full constructor, in SELECT column order, and
 * Select narrows that to a single id. New rows start from the public constructor without an id or
 * created time, and Insert writes them through SqlAtt, then stores the generated id. The
 * tacho_drv_null column holds text that a string-typed bridge property turns into the enum and
 * back.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
using ETachoDrvNull = VelvoVex.Core.DAO.Objects.FlStory.ETachoDrv1Null;
    [SqlName("fl_veh_driver_hist_single")]
    public class FlVehDriverHistSingle
    {
        [SqlName("id", true)]
        public int Id { get; private set; }
        [SqlName("veh_rtid")]
        public int VehRtid { get; private set; }
        [SqlName("t")]
        public DateTime T { get; private set; }
        [SqlName("veh_code")]
        public string VehCode { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        [SqlName("slot")]
        public byte Slot { get; private set; }
        [SqlName("mem_code")]
        public int? MemCode { get; private set; }
        [SqlName("tacho_drv_null")]
        public string _tachoDrvNull
        {
            // Yields the enum's description text, or null when unset; the setter turns that text
            // back into the enum with EnumExtension.Parse.
            get => TachoDrvNull == null ? null : TachoDrvNull.GetEnumDescription();
            set
            {
                // A NULL column gives a null enum without calling Parse.
                if (value == null){ TachoDrvNull = null; return;}
                TachoDrvNull = (ETachoDrvNull?)EnumExtension.Parse(typeof(ETachoDrvNull), value);
            }
        }
        public ETachoDrvNull? TachoDrvNull { get; private set; }
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        public override string ToString()
        {
            return $"[FlVehDriverHistSingle Id='{Id}' VehRtid='{VehRtid}' T='{T.MyDt()}' VehCode='{VehCode}' CompCode='{CompCode}' Slot='{Slot}' MemCode='{MemCode}' TachoDrvNull='{TachoDrvNull}' ]";
        }

        public FlVehDriverHistSingle(int id)
        {
          Id = id;
        }

        FlVehDriverHistSingle(
            int id,
            int vehRtid,
            DateTime t,
            string vehCode,
            string compCode,
            byte slot,
            int? memCode,
            string tachoDrvNull,
            DateTime created
        )
        {
          Id = id;
          VehRtid = vehRtid;
          T = t;
          VehCode = vehCode;
          CompCode = compCode;
          Slot = slot;
          MemCode = memCode;
          // Goes through the bridge setter, so the text read from the column is parsed into
          // TachoDrvNull.
          _tachoDrvNull = tachoDrvNull;
          Created = created;
        }

        /// <summary>
        /// Id stays 0 and Created keeps its default here; Insert sets Id afterwards but not
        /// Created.
        /// </summary>
        public FlVehDriverHistSingle(
            int vehRtid,
            DateTime t,
            string vehCode,
            string compCode,
            byte slot,
            int? memCode,
            ETachoDrvNull? tachoDrvNull
        )
        {
            VehRtid = vehRtid;
            T = t;
            VehCode = vehCode;
            CompCode = compCode;
            Slot = slot;
            MemCode = memCode;
            TachoDrvNull = tachoDrvNull;
        }

        public string Update(ISql sql)
        {
          string q = SqlAtt.GetUpdateQuery(this);
          sql.ExecNon(q);
          return q;
        }

        public string Insert(ISql sql)
        {
          string q = SqlAtt.GetInsertQuery(this, false, default(SqlAtt.EInsertOption));
          sql.ExecNon(q);
          // Read right after ExecNon on the same ISql, so it is the id generated by this insert,
          // narrowed to int.
          this.Id = (int)sql.LastInsertID;
          return q;
        }

        public static FlVehDriverHistSingle? Select(ISql sql, int id)
        {
          // The id is an int, so only digits reach the WHERE text.
          string where = $"id = {id}";
          var list = SelectList(sql, where);
          // No match gives null; if several rows match, the first one is returned.
          if(list.Count == 0) return null;
          return list[0];
        }

        public static List<FlVehDriverHistSingle> SelectList(
            ISql sql,
            string? where = null
        )
        {
          List<FlVehDriverHistSingle> list = new();

          string q = "SELECT id, veh_rtid, t, veh_code, comp_code, slot, mem_code, tacho_drv_null, created FROM fl_veh_driver_hist_single";
          // The text is appended as-is, so callers pass SQL; a null or empty value reads every row
          // of the table.
          if(!string.IsNullOrEmpty(where))
            q += " WHERE " + where;

          int c = 0;
          using(var r = sql.Exec(q))
          {
            while(r.Read())
            {
              // Resets for each row, because the reads below must follow the SELECT column order
              // and the private constructor's parameter order.
              c = 0; // column index
              
              var obj = new FlVehDriverHistSingle(
                r.GetInt32(c++), // Id
                r.GetInt32(c++), // VehRtid
                r.GetDateTime(c++), // T
                r.GetString(c++), // VehCode
                r.GetString(c++), // CompCode
                r.GetByte(c++), // Slot
                r.GetInt32N(c++), // MemCode
                r.GetStringN(c++), // _tachoDrvNull
                r.GetDateTime(c++) // Created
              );
              list.Add(obj);
            }
          }
          return list;
        }
    }
}
