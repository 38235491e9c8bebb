/*
 * Declares the column-mapped properties of TgStoryP, each tagged with a SqlName attribute that
 * gives its tg_story_p column, while the class-level attribute names the table. Most setters are
 * private, so values come from the constructors in the companion file. CompCode, MemCode and
 * VehRtid have public setters and can be reassigned before Update is called. The rec_type column
 * is held as an ERecType and converted to and from text through the _recType property.
 */
#region Using Directives

using System;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

#endregion

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_story_p", false, true, false, false, false)]
    public partial class TgStoryP
    {
        /// <summary>
        /// rec_id is the only property whose first SqlName flag is true; its private setter means
        /// only the full-row constructor and Insert assign it.
        /// </summary>
        [SqlName("rec_id", true, true, false, false, false)]
        public UInt64 RecId{get;private set;}

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode{get;set;}

        [SqlName("mem_code", false, true, false, false, false)]
        public int? MemCode{get;set;}

        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode{get;private set;}

        [SqlName("veh_rtid", false, true, false, false, false)]
        public int? VehRtid{get;set;}

        [SqlName("site", false, true, false, false, false)]
        public Int16? Site{get;private set;}

        /// <summary>
        /// Property bound to the rec_type column: reading returns GetEnumDescription of RecType,
        /// and assigning parses the text back into RecType through EnumExtension.Parse. Both
        /// directions must agree for a value read from the table to be written back unchanged.
        /// </summary>
        [SqlName("rec_type", false, true, false, false, false)]
        public String _recType
        {
            get {return RecType.GetEnumDescription();}
            set
			{
                this.RecType= (ERecType)EnumExtension.Parse(typeof(ERecType), value);
            }
        }
        /// <summary>
        /// Typed form of rec_type; it has no SqlName attribute and is set only through _recType.
        /// </summary>
        public ERecType RecType { get; private set; }

        [SqlName("t", false, true, false, false, false)]
        public DateTime T{get;private set;}

        [SqlName("orig_id", false, true, false, false, false)]
        public Int64? OrigId{get;private set;}

        [SqlName("on_duty", false, true, false, false, false)]
        public int OnDuty{get;private set;}

        [SqlName("c0", false, true, false, false, false)]
        public string C0{get;private set;}

        [SqlName("c1", false, true, false, false, false)]
        public int C1{get;private set;}

        [SqlName("c2", false, true, false, false, false)]
        public int C2{get;private set;}

        [SqlName("c3", false, true, false, false, false)]
        public int C3{get;private set;}

        [SqlName("c4", false, true, false, false, false)]
        public int C4{get;private set;}

        [SqlName("c5", false, true, false, false, false)]
        public string C5{get;private set;}

        [SqlName("c6", false, true, false, false, false)]
        public uint C6{get;private set;}

        [SqlName("c7", false, true, false, false, false)]
        public string C7{get;private set;}

        [SqlName("c8", false, true, false, false, false)]
        public int C8{get;private set;}

        [SqlName("c9", false, true, false, false, false)]
        public string C9{get;private set;}

        [SqlName("duty", false, true, false, false, false)]
        public Int32? Duty{get;private set;}

        [SqlName("agency_code", false, true, false, false, false)]
        public Int32? AgencyCode{get;private set;}

        [SqlName("fl_story", false, true, false, false, false)]
        public Int64? FlStory{get;private set;}

        [SqlName("rr_job", false, true, false, false, false)]
        public Int32? RrJob{get;private set;}

        /// <summary>
        /// created is the only column whose fourth SqlName flag is true.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created{get;private set;}


        /// <summary>
        /// The debugger steps over this method. T is formatted with MyDt while the other values use
        /// default formatting, and Created is not part of the string.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return $"[TgStoryP RecId='{RecId}' CompCode='{CompCode}' MemCode='{MemCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' Site='{Site}' RecType='{RecType}' T='{T.MyDt()}' OrigId='{OrigId}' OnDuty='{OnDuty}' C0='{C0}' C1='{C1}' C2='{C2}' C3='{C3}' C4='{C4}' C5='{C5}' C6='{C6}' C7='{C7}' C8='{C8}' C9='{C9}' Duty='{Duty}' AgencyCode='{AgencyCode}' FlStory='{FlStory}' RrJob='{RrJob}' ]";
		}
    }
}
