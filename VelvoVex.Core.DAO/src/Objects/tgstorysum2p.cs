/*
 * Maps rows of the MySQL table tg_story_sum2_p to TgStorySum2P objects and writes them back. Reads
 * build on one fixed SELECT column list, and PopRec turns each row into an object by column
 * position through a private constructor that takes the two enum columns as text. Writes hand the
 * object to SqlAtt query builders and run the result through the supplied ISql; Insert also stores
 * the new auto-increment key in RecId. A single static Cache keeps looked-up records under "PK_"
 * or "UK0_" string keys and drops each one once it is older than the MaxCacheAge it got from
 * AutoCache.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
    // CREATE TABLE `tg_story_sum2_p` (
    //   `rec_id` bigint unsigned NOT NULL AUTO_INCREMENT,
    //   `mem_code` int NOT NULL,
    //   `rec_type` enum('act','place','spec','infringe','event','fault','warning','speed','chart_infringe','infringe_m','warning_m') NOT NULL,
    //   `period` enum('day','week','month','year') NOT NULL,
    //   `t` datetime NOT NULL,
    //   `comp_code` varchar(32) NOT NULL,
    //   `s12` int NOT NULL,
    //   `s13` int NOT NULL,
    //   `s14` int NOT NULL,
    //   `s15` int NOT NULL,
    //   `s16` int NOT NULL,
    //   `s17` int NOT NULL,
    //   `s18` int NOT NULL,
    //   `s19` int NOT NULL,
    //   `s20` int NOT NULL,
    //   `s21` int NOT NULL,
    //   `s22` int NOT NULL,
    //   `s23` int NOT NULL,
    //   `s24` int NOT NULL,
    //   `s25` int NOT NULL,
    //   `s26` int NOT NULL,
    //   `s27` int NOT NULL,
    //   `s28` int NOT NULL,
    //   `s29` int NOT NULL,
    //   `s30` int NOT NULL,
    //   PRIMARY KEY (`rec_id`) USING BTREE
    // ) ENGINE=InnoDB;
    /// <summary>
    /// This class models the Sql table tg_story_sum2_p and is linked to rec_id column in database.
    /// It should exactly match the columns in the Sql table.
    /// This class implements a back end interface to the database allowing records to be Inserted or Updated.
    /// </summary>
    [SqlName("tg_story_sum2_p")]
    public class TgStorySum2P : IDbCrud
    {
        /// <summary>
        /// The column order here sets the ordinals that PopRec reads (rec_id at 0 through s30 at
        /// 24), so adding or reordering a column means changing both together. Callers append WHERE
        /// or JOIN text straight after the FROM clause.
        /// </summary>
        private const string SelectFieldList = "SELECT `tg_story_sum2_p`.`rec_id`, `tg_story_sum2_p`.`mem_code`, `tg_story_sum2_p`.`rec_type`, `tg_story_sum2_p`.`period`, `tg_story_sum2_p`.`t`, `tg_story_sum2_p`.`comp_code`, `tg_story_sum2_p`.`s12`, `tg_story_sum2_p`.`s13`, `tg_story_sum2_p`.`s14`, `tg_story_sum2_p`.`s15`, `tg_story_sum2_p`.`s16`, `tg_story_sum2_p`.`s17`, `tg_story_sum2_p`.`s18`, `tg_story_sum2_p`.`s19`, `tg_story_sum2_p`.`s20`, `tg_story_sum2_p`.`s21`, `tg_story_sum2_p`.`s22`, `tg_story_sum2_p`.`s23`, `tg_story_sum2_p`.`s24`, `tg_story_sum2_p`.`s25`, `tg_story_sum2_p`.`s26`, `tg_story_sum2_p`.`s27`, `tg_story_sum2_p`.`s28`, `tg_story_sum2_p`.`s29`, `tg_story_sum2_p`.`s30` FROM `tg_story_sum2_p`";

        #region Serialisers

        /// <summary>
        /// To String Method to output this Table Object to a string depicting the primary key.
        /// </summary>
        /// <returns>Returns a string representation of this primary key table object</returns>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            // Only the key is shown, e.g. RecId 42 gives "[PK RecId='42' ]", which is enough to
            // identify the row in logs.
            return string.Format("[PK RecId='{0}' ]", RecId);
        }

        /// <summary>
        /// To string method to serialise this object fully
        /// </summary>
        /// <returns>A string of data</returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // T goes through the MyDate extension rather than the default DateTime formatting, and
            // the two enums print their member names, e.g. chartInfringe rather than the stored
            // text chart_infringe.
            return string.Format("[TgStorySum2P RecId='{0}' MemCode='{1}' RecType='{2}' Period='{3}' T='{4}' CompCode='{5}' S12='{6}' S13='{7}' S14='{8}' S15='{9}' S16='{10}' S17='{11}' S18='{12}' S19='{13}' S20='{14}' S21='{15}' S22='{16}' S23='{17}' S24='{18}' S25='{19}' S26='{20}' S27='{21}' S28='{22}' S29='{23}' S30='{24}' ]", RecId, MemCode, RecType, Period, T.MyDate(), CompCode, S12, S13, S14, S15, S16, S17, S18, S19, S20, S21, S22, S23, S24, S25, S26, S27, S28, S29, S30);
        }

        #endregion Serialisers

        #region Constructors

        /// <summary>
        /// Used for rows not yet in the database: RecId is left at 0 until Insert reads back the
        /// auto-increment value.
        /// </summary>
        [DebuggerStepThrough]
        public TgStorySum2P(int memCode, ERecType recType, EPeriod period, DateTime t, string compCode, int s12, int s13, int s14, int s15, int s16, int s17, int s18, int s19, int s20, int s21, int s22, int s23, int s24, int s25, int s26, int s27, int s28, int s29, int s30)
        {
            MemCode = memCode;
            RecType = recType;
            Period = period;
            T = t;
            CompCode = compCode;
            // S12 to S30 are nineteen int columns mapped one to one, read by PopRec from ordinals
            // 6 through 24.
            S12 = s12;
            S13 = s13;
            S14 = s14;
            S15 = s15;
            S16 = s16;
            S17 = s17;
            S18 = s18;
            S19 = s19;
            S20 = s20;
            S21 = s21;
            S22 = s22;
            S23 = s23;
            S24 = s24;
            S25 = s25;
            S26 = s26;
            S27 = s27;
            S28 = s28;
            S29 = s29;
            S30 = s30;
        }

        /// <summary>
        /// Used only by PopRec. recType and period arrive as the raw column text, so they are
        /// assigned through the string properties, whose setters parse them into the enums.
        /// </summary>
        [DebuggerStepThrough]
        private TgStorySum2P(UInt64 recId, int memCode, string recType, string period, DateTime t, string compCode, int s12, int s13, int s14, int s15, int s16, int s17, int s18, int s19, int s20, int s21, int s22, int s23, int s24, int s25, int s26, int s27, int s28, int s29, int s30)
        {
            RecId = recId;
            MemCode = memCode;
            // Assigning to _recType rather than RecType sends the text through
            // EnumExtension.Parse, turning e.g. "chart_infringe" into ERecType.chartInfringe.
            _recType = recType;
            _period = period;
            T = t;
            CompCode = compCode;
            S12 = s12;
            S13 = s13;
            S14 = s14;
            S15 = s15;
            S16 = s16;
            S17 = s17;
            S18 = s18;
            S19 = s19;
            S20 = s20;
            S21 = s21;
            S22 = s22;
            S23 = s23;
            S24 = s24;
            S25 = s25;
            S26 = s26;
            S27 = s27;
            S28 = s28;
            S29 = s29;
            S30 = s30;
        }

        #endregion Constructors

        #region Do Work

        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // SqlAtt builds the UPDATE from the SqlName-attributed properties, so the string forms
            // _recType and _period are written, not the enum properties.
            var q = SqlAtt.GetUpdateQuery(this);
            // Nothing here touches _cache, so records cached for this row keep their old values
            // until they expire or the cache is flushed.
            sql.ExecNon(q);
            // The query text is returned so that callers can log what ran.
            return q;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.None);
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The text is built from the current property values. RecId is assigned afterwards
            // from the database, not read from this object.
            var q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            // Must follow ExecNon on the same ISql, because LastInsertID reports the last insert
            // on that connection. Running another insert in between would give this object the
            // wrong key.
            RecId = (ulong)sql.LastInsertID;
            return q;
        }

        #endregion Do Work

        #region Selection Logic

        [DebuggerStepThrough]
        public static TgStorySum2P Select(ISql sql, UInt64 recId, bool useCache = false)
        {
            // The cached path looks under the key first and only calls the uncached overload when
            // that lookup returns null.
            if (useCache)
            {
                // The key is the primary key with a prefix, e.g. recId 42 gives "PK_42", the same
                // form that SelectList_Int uses when it fills the cache.
                var cacheKey = string.Format("PK_{0}", recId);
                var rec = _cache.Get(cacheKey);
                // Null covers an absent key, an expired entry, and an entry that stored a null
                // result, so a row that was not found is queried again on the next call.
                if (rec != null)
                {
                    return rec;
                }
                rec = Select(sql, recId, false);
                // A null result is stored too. Cache.Get returns its null Item, which this method
                // treats as a miss, so missing rows are never served as hits.
                _cache.Set(cacheKey, rec);
                return rec;
            }
            var q = SelectFieldList + " WHERE " + SqlFieldNames.RecId + " = " + sql.Esc(recId);
            using (var r = sql.Exec(q))
            {
                // Only the first row is read. If no row matches, the method returns null rather
                // than throwing.
                if (r.Read())
                {
                    return PopRec(r);
                }
                return null;
            }
        }

        /// <summary>
        /// Looks a row up by mem_code, rec_type, period and t together. The table only declares
        /// rec_id as a key, so if several rows match, the first row returned wins.
        /// </summary>
        [DebuggerStepThrough]
        public static TgStorySum2P Select(ISql sql, int memCode, ERecType recType, EPeriod period, DateTime t, bool useCache = false)
        {
            if (useCache)
            {
                // The key uses the enums' member names, e.g. memCode 7, act, day gives
                // "UK0_7_act_day_" followed by t.MyDate(). These keys are separate from "PK_"
                // keys, so SelectList never fills them.
                var cacheKey = string.Format("UK0_{0}_{1}_{2}_{3}", memCode, recType, period, t.MyDate());
                var rec = _cache.Get(cacheKey);
                if (rec != null)
                {
                    return rec;
                }
                // The uncached overload runs the query, and its result, null or not, is stored
                // under the UK0 key.
                rec = Select(sql, memCode, recType, period, t, false);
                _cache.Set(cacheKey, rec);
                return rec;
            }
            // The four conditions are joined with AND, each value going through sql.Esc before
            // being placed in the text.
            var q = SelectFieldList + " WHERE ";
            q = q + SqlFieldNames.MemCode + " = " + sql.Esc(memCode) + " AND ";
            q = q + SqlFieldNames.RecType + " = " + sql.Esc(recType) + " AND ";
            q = q + SqlFieldNames.Period + " = " + sql.Esc(period) + " AND ";
            q = q + SqlFieldNames.T + " = " + sql.Esc(t);
            using (var r = sql.Exec(q))
            {
                if (r.Read())
                {
                    return PopRec(r);
                }
                return null;
            }
        }

        #endregion Selection Logic

        #region SelectList Logic

        /// <summary>
        /// where is raw SQL appended as is, so any values in it must already be escaped, e.g. with
        /// sql.Esc. A null or empty where selects the whole table.
        /// </summary>
        [DebuggerStepThrough]
        public static List<TgStorySum2P> SelectList(ISql sql, string where = null, bool addResultToCache = false)
        {
            string q = SelectFieldList;
            if (!string.IsNullOrEmpty(where))
            {
                q = q + " WHERE " + where;
            }
            return SelectList_Int(sql, q, addResultToCache);
        }

        [DebuggerStepThrough]
        public static List<TgStorySum2P> SelectList_WithJoin(ISql sql, string join, string where = null, bool addResultToCache = false)
        {
            // join must name the joined table and its ON clause, since it follows "FROM
            // `tg_story_sum2_p` JOIN" directly. Only this table's columns are selected, so
            // PopRec's ordinals still hold.
            var q = string.Concat(SelectFieldList, " JOIN ", join);
            if (!string.IsNullOrEmpty(where))
            {
                q = q + " WHERE " + where;
            }
            return SelectList_Int(sql, q, addResultToCache);
        }

        /// <summary>
        /// Reads every row into the list and closes the reader before any cache writes take place.
        /// </summary>
        private static List<TgStorySum2P> SelectList_Int(ISql sql, string query, bool addResultToCache)
        {
            var ans = new List<TgStorySum2P>();
            using (var r = sql.Exec(query))
            {
                while (r.Read())
                {
                    ans.Add(PopRec(r));
                }
            }
            // Only "PK_" keys are written. An existing entry for the same key is replaced, which
            // also restarts its age.
            if (addResultToCache)
            {
                foreach (TgStorySum2P rec in ans)
                {
                    var cacheKey = string.Format("PK_{0}", rec.RecId);
                    _cache.Set(cacheKey, rec);
                }
            }
            return ans;
        }

        #endregion SelectList Logic

        #region Populate Object Logic

        /// <summary>
        /// Reads by ordinal, not by name, so it depends on the column order in SelectFieldList.
        /// rec_type and period are read as text and parsed by the private constructor.
        /// </summary>
        private static TgStorySum2P PopRec(IRtMySqlDataReader r)
        {
            TgStorySum2P rec = new TgStorySum2P(
                recId: r.GetUInt64(0), 
                memCode: r.GetInt32(1), 
                recType: r.GetString(2), 
                period: r.GetString(3), 
                t: r.GetDateTime(4), 
                compCode: r.GetString(5), 
                s12: r.GetInt32(6), 
                s13: r.GetInt32(7), 
                s14: r.GetInt32(8), 
                s15: r.GetInt32(9), 
                s16: r.GetInt32(10), 
                s17: r.GetInt32(11), 
                s18: r.GetInt32(12), 
                s19: r.GetInt32(13), 
                s20: r.GetInt32(14), 
                s21: r.GetInt32(15), 
                s22: r.GetInt32(16), 
                s23: r.GetInt32(17), 
                s24: r.GetInt32(18), 
                s25: r.GetInt32(19), 
                s26: r.GetInt32(20), 
                s27: r.GetInt32(21), 
                s28: r.GetInt32(22), 
                s29: r.GetInt32(23), 
                s30: r.GetInt32(24)
            );
            return rec;
        }

        #endregion Populate Object Logic

        #region Bulk Data Methods

        /// <summary>
        /// Batches rows into multi-row INSERT statements. RecId is not read back here, so objects
        /// inserted this way keep whatever RecId they already had.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TgStorySum2P> items, bool includePrimaryKey = false,
            SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // Null or empty input returns without touching the database. Count() walks the
            // sequence once before the loop walks it again, so a lazy sequence is evaluated twice.
            if (items == null || items.Count() == 0)
            {
                return;
            }
            var q = new StringBuilder();
            foreach (var item in items)
            {
                // An empty builder means the start of a batch, so it gets the INSERT header once;
                // every later row in that batch is only joined with ", ".
                if (q.Length == 0)
                {
                    q.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    q.Append(", ");
                }
                q.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The length is checked after appending, so a batch can pass the threshold by up
                // to one row. With a limit of 65,536, for example, a batch is sent once it passes
                // 64,512 characters.
                if (q.Length > SqlAtt.maxPacketSize - 1024)
                {
                    sql.ExecNon(q);
                    // Resetting to zero makes the next item start a new batch with its own header.
                    q.Length = 0;
                }
            }
            // Sends the last, partly filled batch, if there is one.
            if (q.Length > 0)
            {
                sql.ExecNon(q);
            }
        }

        #endregion Bulk Data Methods

        #region TableColumns

        /// <summary>
        /// Column for value rec_id in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("rec_id", true, true, false, false, true)]
        public ulong RecId
        {
            // Set only by the private constructor and by Insert, so code outside the class cannot
            // change the key.
            get;
            private set;
        } // bigint unsigned 

        /// <summary>
        /// Column for value mem_code in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("mem_code", false, true, false, false)]
        public int MemCode
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value rec_type in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("rec_type", false, true, false, false)]
        public string _recType
        {
            get
            {
                // Returns the Description text, e.g. ERecType.chartInfringe gives
                // "chart_infringe", which is the form stored in the enum column.
                return RecType.GetEnumDescription();
            }
            set
            {
                // Parses column text back into the enum. This property, not RecType, carries the
                // SqlName attribute, so SqlAtt reads and writes this string form.
                RecType = (ERecType)EnumExtension.Parse(typeof(ERecType), value);
            }
        }

        /// <summary>
        /// Typed view of rec_type with no SqlName attribute, so SqlAtt does not map it as a column;
        /// it shares its value with _recType.
        /// </summary>
        public ERecType RecType
        {
            get;
            set;
        }

        /// <summary>
        /// Column for value period in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("period", false, true, false, false)]
        public string _period
        {
            get
            {
                // Returns the Description text of Period, which here matches the member name, e.g.
                // "week".
                return Period.GetEnumDescription();
            }
            set
            {
                // Parses column text back into EPeriod. As with _recType, this string property is
                // the one SqlAtt maps.
                Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value);
            }
        }

        public EPeriod Period
        {
            get;
            set;
        }

        /// <summary>
        /// Column for value t in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("t", false, true, false, false)]
        public DateTime T
        {
            get;
            set;
        } // datetime 

        /// <summary>
        /// Column for value comp_code in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("comp_code", false, true, false, false)]
        public string CompCode
        {
            // The schema limits comp_code to 32 characters, but this class does not check the
            // length.
            get;
            set;
        } // varchar(32) 

        /// <summary>
        /// Column for value s12 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s12", false, true, false, false)]
        public int S12
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s13 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s13", false, true, false, false)]
        public int S13
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s14 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s14", false, true, false, false)]
        public int S14
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s15 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s15", false, true, false, false)]
        public int S15
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s16 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s16", false, true, false, false)]
        public int S16
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s17 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s17", false, true, false, false)]
        public int S17
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s18 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s18", false, true, false, false)]
        public int S18
        {
            get;
            set;
        } // int 
        /// <summary>
        /// Column for value s19 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s19", false, true, false, false)]
        public int S19
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s20 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s20", false, true, false, false)]
        public int S20
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s21 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s21", false, true, false, false)]
        public int S21
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s22 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s22", false, true, false, false)]
        public int S22
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s23 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s23", false, true, false, false)]
        public int S23
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s24 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s24", false, true, false, false)]
        public int S24
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s25 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s25", false, true, false, false)]
        public int S25
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s26 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s26", false, true, false, false)]
        public int S26
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s27 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s27", false, true, false, false)]
        public int S27
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s28 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s28", false, true, false, false)]
        public int S28
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s29 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s29", false, true, false, false)]
        public int S29
        {
            get;
            set;
        } // int 

        /// <summary>
        /// Column for value s30 in Sql Table tg_story_sum2_p
        /// </summary>
        [SqlName("s30", false, true, false, false)]
        public int S30
        {
            get;
            set;
        } // int 

        #endregion TableColumns

        #region TableStaticFields

        /// <summary>
        /// Gets the Sql Table name this object models in the Database.
        /// </summary>
        public static string SqlTableName
        {
            get
            {
                // Returned with backticks so it can be placed directly into SQL text.
                return "`tg_story_sum2_p`";
            }
        }

        #endregion TableStaticFields

        #region CreateSqlFieldNames

        /// <summary>
        /// This class contains all of the field names found in tg_story_sum2_p.
        /// </summary>
        public static class SqlFieldNames
        {
            /// <summary>
            /// Each name here is qualified with the table name, so conditions built from them stay
            /// unambiguous in SelectList_WithJoin queries where the joined table has a column with
            /// the same name.
            /// </summary>
            public static string RecId
            {
                get
                {
                    return "`tg_story_sum2_p`.`rec_id`";
                }
            }
            public static string MemCode
            {
                get
                {
                    return "`tg_story_sum2_p`.`mem_code`";
                }
            }
            public static string RecType
            {
                get
                {
                    return "`tg_story_sum2_p`.`rec_type`";
                }
            }
            public static string Period
            {
                get
                {
                    return "`tg_story_sum2_p`.`period`";
                }
            }
            public static string T
            {
                get
                {
                    return "`tg_story_sum2_p`.`t`";
                }
            }
            public static string CompCode
            {
                get
                {
                    return "`tg_story_sum2_p`.`comp_code`";
                }
            }
            public static string S12
            {
                get
                {
                    return "`tg_story_sum2_p`.`s12`";
                }
            }
            public static string S13
            {
                get
                {
                    return "`tg_story_sum2_p`.`s13`";
                }
            }
            public static string S14
            {
                get
                {
                    return "`tg_story_sum2_p`.`s14`";
                }
            }
            public static string S15
            {
                get
                {
                    return "`tg_story_sum2_p`.`s15`";
                }
            }
            public static string S16
            {
                get
                {
                    return "`tg_story_sum2_p`.`s16`";
                }
            }
            public static string S17
            {
                get
                {
                    return "`tg_story_sum2_p`.`s17`";
                }
            }
            public static string S18
            {
                get
                {
                    return "`tg_story_sum2_p`.`s18`";
                }
            }
            public static string S19
            {
                get
                {
                    return "`tg_story_sum2_p`.`s19`";
                }
            }
            public static string S20
            {
                get
                {
                    return "`tg_story_sum2_p`.`s20`";
                }
            }
            public static string S21
            {
                get
                {
                    return "`tg_story_sum2_p`.`s21`";
                }
            }
            public static string S22
            {
                get
                {
                    return "`tg_story_sum2_p`.`s22`";
                }
            }
            public static string S23
            {
                get
                {
                    return "`tg_story_sum2_p`.`s23`";
                }
            }
            public static string S24
            {
                get
                {
                    return "`tg_story_sum2_p`.`s24`";
                }
            }
            public static string S25
            {
                get
                {
                    return "`tg_story_sum2_p`.`s25`";
                }
            }
            public static string S26
            {
                get
                {
                    return "`tg_story_sum2_p`.`s26`";
                }
            }
            public static string S27
            {
                get
                {
                    return "`tg_story_sum2_p`.`s27`";
                }
            }
            public static string S28
            {
                get
                {
                    return "`tg_story_sum2_p`.`s28`";
                }
            }
            public static string S29
            {
                get
                {
                    return "`tg_story_sum2_p`.`s29`";
                }
            }
            public static string S30
            {
                get
                {
                    return "`tg_story_sum2_p`.`s30`";
                }
            }
        }

        #endregion CreateSqlFieldNames

        #region TableEnums

        public enum ERecType
        {
            [System.ComponentModel.Description("act")]
            act,
            [System.ComponentModel.Description("place")]
            place,
            [System.ComponentModel.Description("spec")]
            spec,
            [System.ComponentModel.Description("infringe")]
            infringe,
            [System.ComponentModel.Description("event")]
            @event,
            [System.ComponentModel.Description("fault")]
            fault,
            [System.ComponentModel.Description("warning")]
            warning,
            [System.ComponentModel.Description("speed")]
            speed,
            [System.ComponentModel.Description("chart_infringe")]
            chartInfringe,
            [System.ComponentModel.Description("infringe_m")]
            infringeM,
            [System.ComponentModel.Description("warning_m")]
            warningM,
        }

        /// <summary>
        /// Descriptions equal the member names, so ToString and GetEnumDescription give the same
        /// text for this enum.
        /// </summary>
        public enum EPeriod
        {
            [System.ComponentModel.Description("day")]
            day,
            [System.ComponentModel.Description("week")]
            week,
            [System.ComponentModel.Description("month")]
            month,
            [System.ComponentModel.Description("year")]
            year,
        }
        #endregion TableEnums

        #region AutoCache

        /// <summary>
        /// In-memory store for TgStorySum2P lookups. Every access to _items except Count happens
        /// under a lock on the dictionary itself.
        /// </summary>
        private class Cache : IAutoCache
        {
            readonly Dictionary<string, CacheRec> _items = new Dictionary<string, CacheRec>();

            public Cache()
            {
                // Registering with AutoCache supplies the expiry age. Because _cache is a static
                // readonly field, this runs once, when the type is first initialised.
                MaxCacheAge = AutoCache.RegisterCache(this);
            }

            public IEnumerable<ICacheRec> Items
            {
                get
                {
                    lock (_items)
                    {
                        // Copies the entries under the lock, so callers can enumerate the snapshot
                        // without holding it. Entries nulled by Get are cast and copied as nulls.
                        var ans = new List<ICacheRec>(_items.Count);
                        foreach (CacheRec rec in _items.Values)
                        {
                            ans.Add(rec);
                        }
                        return ans;
                    }
                }
            }

            /// <summary>
            /// Gets or sets the maximum age of cache items before they are retrieved from the database.
            /// </summary>
            public TimeSpan MaxCacheAge
            {
                get;
                set;
            }

            public string CacheTableName
            {
                get
                {
                    return "tg_story_sum2_p";
                }
            }

            /// <summary>
            /// Empties every key, including "UK0_" entries and stored null results, so every
            /// following cached Select goes to the database.
            /// </summary>
            public void Flush()
            {
                lock (_items)
                {
                    _items.Clear();
                }
            }

            public int Count()
            {
                // Counts keys, including those whose entry Get has set to null after expiry.
                return _items.Count();
            }

            public TgStorySum2P Get(string cacheKey)
            {
                lock (_items)
                {
                    if (!_items.ContainsKey(cacheKey))
                    {
                        return null;
                    }
                    var rec = _items[cacheKey];
                    // A null entry means Get already found the entry expired.
                    if (rec == null)
                    {
                        return null;
                    }
                    // Fresh entries are served; e.g. with a MaxCacheAge of 5 minutes, an entry 4
                    // minutes old is returned, while one 6 minutes old falls through.
                    if (rec.Age < MaxCacheAge)
                    {
                        return rec.Item;
                    }
                    // The key is kept with a null value rather than removed, so Count still
                    // includes it until Set refills it or Flush clears it.
                    _items[cacheKey] = null;
                    return null;
                }
            }

            public void Set(string cacheKey, TgStorySum2P rec)
            {
                // Created outside the lock, so the entry's age starts when Set is called.
                var rec2 = new CacheRec(cacheKey, rec);
                lock (_items)
                {
                    // Adds a new key or overwrites an existing one; either way the age starts
                    // again from zero.
                    if (!_items.ContainsKey(cacheKey))
                    {
                        _items.Add(cacheKey, rec2);
                        return;
                    }
                    _items[cacheKey] = rec2;
                    return;
                }
            }

            public override string ToString()
            {
                return string.Format("[Cache tableName='{0}' items='{1}']", CacheTableName, _items.Count);
            }

        }

        /// <summary>
        /// Holds one cached record with its key and creation time. Age is always measured from when
        /// it was created.
        /// </summary>
        private class CacheRec : ICacheRec
        {
            #region (iicacherec)

            public string CacheKey
            {
                get;
                private set;
            }

            public TgStorySum2P Item
            {
                get;
                private set;
            }

            /// <summary>
            /// Untyped access to Item for code that only knows ICacheRec.
            /// </summary>
            public Object ItemAsObject
            {
                get
                {
                    return Item;
                }
            }

            public DateTime Created
            {
                get;
                private set;
            }

            public TimeSpan Age
            {
                get
                {
                    // Both values are UTC, so clock changes between local and daylight time do not
                    // affect the age.
                    return DateTime.UtcNow - Created;
                }
            }

            #endregion (iicacherec)

            public CacheRec(string cacheKey, TgStorySum2P rec)
            {
                CacheKey = cacheKey;
                Item = rec;
                Created = DateTime.UtcNow;
            }


            public override string ToString()
            {
                // Created goes through the MyDt extension for display.
                return string.Format("[CacheItem created='{0}' key='{1}']", Created.MyDt(), CacheKey);
            }
        }

        /// <summary>
        /// One static instance is shared by every Select and SelectList call of this type across
        /// the whole process.
        /// </summary>
        private static readonly Cache _cache = new Cache();

        #endregion AutoCache

    }
}
