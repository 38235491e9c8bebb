using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;

using VelvoVex.Data.DataClients.MySqlConnector;
namespace VelvoVex.Core.DAO.Objects
{
	/// <remarks>
	/// Table: cpc_training_audit
	/// Read-only table. 
	/// </remarks>
	[SqlName("cpc_training_audit", false, true, false, false, false)]
	public class CpcTrainingAudit : VelvoVex.Data.DataClients.MySqlConnector.IDbCrud
	{
		/// <summary>
		/// The descriptions must match the literals of enum('insert','update','delete') on
		/// audit_dml.
		/// </summary>
		public enum EAuditDml
		{
  			[Description("insert")]
			insert = 0,
  			[Description("update")]
			update = 1,
  			[Description("delete")]
			delete = 2,
		}
		/// <summary>
		/// Auto generated primary key for reference inside the audit log table
		/// AuditId (PrimaryKey), Type: int(11)
		/// </summary>
		[SqlName("audit_id", true, true, false, false, true)]
		public int AuditId { get; private set; }
		[SqlName("audit_t", false, true, false, true, false)]
		public DateTime AuditT { get; private set; }
		/// <remarks>
		/// Backing value for .Net enum: <see cref="EAuditDml" /> AuditDml
		/// Type: enum('insert','update','delete')
		/// </remarks>
		[SqlName("audit_dml", false, true, false, false, false)]
		public string? _auditDml
		{
			// The description string is what the column holds, so each EAuditDml description must
			// match the enum literal of audit_dml exactly.
			get { return AuditDml.GetEnumDescription(); }
			// Every value read from audit_dml is parsed through the enum descriptions. A new
			// literal added to the column needs a matching member in EAuditDml.
			set { AuditDml = (EAuditDml)EnumExtension.Parse(typeof(EAuditDml), value); }
		}
		/// <summary>
		/// 
		/// Backing db/sql value:  AuditDml
		/// Type: enum('insert','update','delete')
		/// </summary>
		public EAuditDml AuditDml { get; private set; }
		/// <summary>
		/// 
		/// Type: int(11) unsigned
		/// </summary>
		[SqlName("id", false, true, false, false, false)]
		public uint Id { get; private set; }
		/// <remarks>
		/// From migration 20230801173000 new mandatory field
		/// NOT NULL DEFAULT 0, -- 0 for system, concerned user otherwise
		/// Type: int(11)
		/// </remarks>
		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode { get; private set; }
		/// <remarks>
		/// From migration 20230801173000 new mandatory field
		/// NOT NULL, -- Type: char(5)
		///  CHAR SET latin1 latin1_swedish_ci
		/// </remarks>
		[SqlName("comp_code", false, true, false, false, false)]
		public string? CompCode { get; private set; }
		/// <remarks>
		/// Mandatory
		/// Type: datetime
		/// </remarks>
		[SqlName("t", false, true, false, false, false)]
		public DateTime T { get; private set; }
		/// <remarks>
		/// Backing value for .Net enum: <see cref="EType" /> Type
		/// Type: enum('initial','periodic','other','assessment','noncpc','induction','annual')
		/// </remarks>
		[SqlName("type", false, true, false, false, false)]
		public string? _type
		{
			get { return Type == null ? null : Type.GetEnumDescription(); }
			set
			{
  		                        // A NULL column maps to a null Type rather than being parsed, and
  		                        // a null Type is written back as null.
  		                        if (value == null)
					 Type = null;
  		                         else
					 Type = (EType)EnumExtension.Parse(typeof(EType), value);
			}
		}
		/// <summary>
		/// 
		/// Backing db/sql value:  _type
		/// Type: enum('initial','periodic','other','assessment','noncpc','induction','annual')
		/// </summary>
		public EType?  Type { get; private set; }
		/// <remarks>
		/// Type: int(11)
		/// </remarks>
		[SqlName("initial_part", false, true, false, false, false)]
		public int?  InitialPart { get; private set; }
		/// <remarks>
		/// In minute (0 to 60) for a full hour = 60. For thirty minutes = 30. For fourty five  = 45. Etc. Type: int(11)
		/// </remarks>
		[SqlName("periodic_category", false, true, false, false, false)]
		public int?  PeriodicCategory { get; private set; }
		/// <remarks>
		/// DECIMAL(8,2) DEFAULT 0,
		/// Type: float
		/// </remarks>
		[SqlName("duration", false, true, false, false, false)]
		public float Duration { get; private set; }
		/// <remarks>
		/// Type: tinyint(1)
		/// </remarks>
		[SqlName("used_in_previous", false, true, false, false, false)]
		public int?  UsedInPrevious { get; private set; }
		/// <remarks>
		/// Type: tinyint(1)
		/// </remarks>
		[SqlName("exclude_from_cpc_period", false, true, false, false, false)]
		public int?  ExcludeFromCpcPeriod { get; private set; }
		/// <remarks>
		/// Type: int(10)
		/// </remarks>
		[SqlName("course_id", false, true, false, false, false)]
		public int?  CourseId { get; private set; }
		/// <remarks>
		/// VARCHAR(256) DEFAULT NULL,
		///  CHAR SET latin1 latin1_swedish_ci
		/// </remarks>
		[SqlName("course_name", false, true, false, false, false)]
		public string? CourseName { get; private set; }
		/// <remarks>
		/// VARCHAR(128) DEFAULT NULL,
		///  CHAR SET latin1 latin1_swedish_ci
		/// </remarks>
		[SqlName("course_code", false, true, false, false, false)]
		public string? CourseCode { get; private set; }
		/// <remarks>
		/// Type: varchar(256)
		///  CHAR SET latin1 latin1_swedish_ci
		/// </remarks>
		[SqlName("trainer_name", false, true, false, false, false)]
		public string? TrainerName { get; private set; }
		/// <remarks>
		/// Type: int(11)
		/// </remarks>
		[SqlName("trainer_mem_code", false, true, false, false, false)]
		public int?  TrainerMemCode { get; private set; }
		/// <remarks>
		/// Type: varchar(256)
		///  CHAR SET latin1 latin1_swedish_ci
		/// </remarks>
		[SqlName("training_location", false, true, false, false, false)]
		public string? TrainingLocation { get; private set; }
		/// <remarks>
		/// Type: datetime
		/// </remarks>
		[SqlName("cpc_expiry", false, true, false, false, false)]
		public DateTime?  CpcExpiry { get; private set; }
		/// <remarks>
		/// Type: datetime
		/// </remarks>
		[SqlName("training_expiry", false, true, false, false, false)]
		public DateTime?  TrainingExpiry { get; private set; }
		/// <remarks>
		/// Type: datetime
		/// </remarks>
		[SqlName("training_expiry_document", false, true, false, false, false)]
		public DateTime?  TrainingExpiryDocument { get; private set; }
		/// <remarks>
		/// Type: text
		///  CHAR SET latin1 latin1_swedish_ci
		/// </remarks>
		[SqlName("grade", false, true, false, false, false)]
		public string? Grade { get; private set; }
		/// <remarks>
		/// char(5) NULL, -- not just for cpc types
		///  CHAR SET latin1 latin1_swedish_ci
		/// </remarks>
		[SqlName("licence_category", false, true, false, false, false)]
		public string? LicenceCategory { get; private set; }
		/// <remarks>
		/// Type: int(11)
		/// </remarks>
		[SqlName("external_mem_code", false, true, false, false, false)]
		public int?  ExternalMemCode { get; private set; }
		/// <remarks>
		/// Type: int(11)
		/// </remarks>
		[SqlName("intent_id", false, true, false, false, false)]
		public int?  IntentId { get; private set; }
		/// <remarks>
		/// Type: tinyint(1)
		/// </remarks>
		[SqlName("deleted", false, true, false, false, false)]
		public int Deleted { get; private set; }
		/// <remarks>
		/// Backing value for .Net enum: <see cref="EDataSrc" /> DataSrc
		/// Type: enum('tm','external')
		/// </remarks>
		[SqlName("data_src", false, true, false, false, false)]
		public string? _dataSrc
		{
			get { return DataSrc == null ? null : DataSrc.GetEnumDescription(); }
			set
			{
  		                        // A NULL column maps to a null DataSrc rather than being parsed.
  		                        if (value == null)
					 DataSrc = null;
  		                         else
					 DataSrc = (EDataSrc)EnumExtension.Parse(typeof(EDataSrc), value);
			}
		}
		/// <summary>
		/// 
		/// Backing db/sql value:  _dataSrc
		/// Type: enum('tm','external')
		/// </summary>
		public EDataSrc?  DataSrc { get; private set; }
		/// <remarks>
		/// Debugging only, identify user/script/system... triggerring change
		/// Type: varchar(128)
		///  CHAR SET latin1 latin1_swedish_ci
		/// </remarks>
		[SqlName("cc_name", false, true, false, false, false)]
		public string? CcName { get; private set; }
		/// <remarks>
		/// Type: varchar(64)
		///  CHAR SET latin1 latin1_swedish_ci
		/// </remarks>
		[SqlName("cc_r12_reference", false, true, false, false, false)]
		public string? CcR12Reference { get; private set; }
		/// <remarks>
		/// Type: varchar(128)
		///  CHAR SET latin1 latin1_swedish_ci
		/// </remarks>
		[SqlName("mysql_user", false, true, false, false, false)]
		public string? MysqlUser { get; private set; }
		[DebuggerStepThrough]
		public override string ToString()
		{
			// Nullable dates go through MyDt as well, as do the non-null ones.
			return string.Format("[CpcTrainingAudit AuditId='{0}' AuditDml='{1}' Id='{2}' MemCode='{3}' CompCode='{4}' T='{5}' Type='{6}' InitialPart='{7}' PeriodicCategory='{8}' Duration='{9}' UsedInPrevious='{10}' ExcludeFromCpcPeriod='{11}' CourseId='{12}' CourseName='{13}' CourseCode='{14}' TrainerName='{15}' TrainerMemCode='{16}' TrainingLocation='{17}' CpcExpiry='{18}' TrainingExpiry='{19}' TrainingExpiryDocument='{20}' Grade='{21}' LicenceCategory='{22}' ExternalMemCode='{23}' IntentId='{24}' Deleted='{25}' DataSrc='{26}' CcName='{27}' CcR12Reference='{28}' MysqlUser='{29}' ]",
				AuditId, AuditDml, Id, MemCode, CompCode, T.MyDt(), Type, InitialPart, PeriodicCategory, Duration, UsedInPrevious, ExcludeFromCpcPeriod, CourseId, CourseName, CourseCode, TrainerName, TrainerMemCode, TrainingLocation, CpcExpiry.MyDt(), TrainingExpiry.MyDt(), TrainingExpiryDocument.MyDt(), Grade, LicenceCategory, ExternalMemCode, IntentId, Deleted, DataSrc, CcName, CcR12Reference, MysqlUser);
		}
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK AuditId='{0}' ]",
				AuditId);
		}
		/// <summary>
		/// Private, so SelectList is the only way to get an instance, and all setters are private.
		/// The three string arguments go through the backing properties, so they are parsed into
		/// their enums at construction.
		/// </summary>
		[DebuggerStepThrough]
		private CpcTrainingAudit(int auditId, DateTime auditT, string auditDml, uint id, int memCode, string compCode, DateTime t, string type, int? initialPart, int? periodicCategory, float duration, int? usedInPrevious, int? excludeFromCpcPeriod, int? courseId, string courseName, string courseCode, string trainerName, int? trainerMemCode, string trainingLocation, DateTime? cpcExpiry, DateTime? trainingExpiry, DateTime? trainingExpiryDocument, string grade, string licenceCategory, int? externalMemCode, int? intentId, int deleted, string dataSrc, string ccName, string ccR12Reference, string mysqlUser)
		{
			this.AuditId = auditId;
			this.AuditT = auditT;
			// This goes through the string property, so the raw column text becomes an EAuditDml
			// value here.
			this._auditDml = auditDml;
			this.Id = id;
			this.MemCode = memCode;
			this.CompCode = compCode;
			this.T = t;
			// A NULL type column leaves Type null instead of parsing.
			this._type = type;
			this.InitialPart = initialPart;
			this.PeriodicCategory = periodicCategory;
			this.Duration = duration;
			this.UsedInPrevious = usedInPrevious;
			this.ExcludeFromCpcPeriod = excludeFromCpcPeriod;
			this.CourseId = courseId;
			this.CourseName = courseName;
			this.CourseCode = courseCode;
			this.TrainerName = trainerName;
			this.TrainerMemCode = trainerMemCode;
			this.TrainingLocation = trainingLocation;
			this.CpcExpiry = cpcExpiry;
			this.TrainingExpiry = trainingExpiry;
			this.TrainingExpiryDocument = trainingExpiryDocument;
			this.Grade = grade;
			this.LicenceCategory = licenceCategory;
			this.ExternalMemCode = externalMemCode;
			this.IntentId = intentId;
			this.Deleted = deleted;
			// A NULL data_src column leaves DataSrc null instead of parsing.
			this._dataSrc = dataSrc;
			this.CcName = ccName;
			this.CcR12Reference = ccR12Reference;
			this.MysqlUser = mysqlUser;
		}
		/// <summary>
		/// This is part of the IDbCrud contract, but the table is read-only, so every call throws.
		/// </summary>
		[DebuggerStepThrough]public string Update(ISql sql)
		{
				throw new Exception("Cannot UPDATE, this table is read-only.");
		}
		/// <summary>
		/// Same as Update: inserting into the audit table is refused.
		/// </summary>
		[DebuggerStepThrough]public string Insert(ISql sql)
		{
				throw new Exception("Cannot INSERT, this table is read-only.");
		}
		[DebuggerStepThrough]
		public static CpcTrainingAudit? Select(ISql sql, int auditId)
		{
			// audit_id is the primary key, so at most one row matches. No match returns null.
			string where = ("audit_id = " + sql.Esc(auditId));
			List<CpcTrainingAudit> l = SelectList(sql, where);
			if (l.Count == 0)
				return null;
			return l[0];
		}
		[DebuggerStepThrough]
		public static List<CpcTrainingAudit> SelectList(ISql sql, string? where=null)
		{
			List<CpcTrainingAudit> listOut = new List<CpcTrainingAudit>();
			// This column list fixes the reader ordinals. Adding, removing or reordering a column
			// means changing the constructor call below in the same position.
			string query = "SELECT audit_id, audit_t, audit_dml, id, mem_code, comp_code, t, type, initial_part, periodic_category, duration, used_in_previous, exclude_from_cpc_period, course_id, course_name, course_code, trainer_name, trainer_mem_code, training_location, cpc_expiry, training_expiry, training_expiry_document, grade, licence_category, external_mem_code, intent_id, deleted, data_src, cc_name, cc_r12_reference, mysql_user FROM cpc_training_audit";
			// The where text is appended as given. A null or empty value selects every row of the
			// table.
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			int num = 0;
			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				while (r.Read())
				{
					// Ordinals restart at zero for every row; the constructor arguments below are
					// read in exactly the column order of the SELECT above.
					num = 0;
					// The N getters are used for the columns that may hold NULL, and each getter's
					// type follows its column (for example, id is read as UInt32 for the unsigned
					// int). If a column's nullability or type changes in the table, its getter
					// here must change with it.
					CpcTrainingAudit obj = new CpcTrainingAudit(r.GetInt32(num++), r.GetDateTime(num++), r.GetString(num++), r.GetUInt32(num++), r.GetInt32(num++), r.GetString(num++), r.GetDateTime(num++), r.GetStringN(num++), r.GetInt32N(num++), r.GetInt32N(num++), r.GetFloat(num++), r.GetInt32N(num++), r.GetInt32N(num++), r.GetInt32N(num++), r.GetStringN(num++), r.GetStringN(num++), r.GetString(num++), r.GetInt32N(num++), r.GetString(num++), r.GetDateTimeN(num++), r.GetDateTimeN(num++), r.GetDateTimeN(num++), r.GetStringN(num++), r.GetStringN(num++), r.GetInt32N(num++), r.GetInt32N(num++), r.GetInt32(num++), r.GetStringN(num++), r.GetStringN(num++), r.GetStringN(num++), r.GetString(num++));
					listOut.Add(obj);
				}
			}
			return listOut;
		}

		/// <summary>
		/// The descriptions must match the literals of the type column enum. A value added to the
		/// column needs a member here before rows carrying it can be read.
		/// </summary>
		public enum EType
		{
  			[Description("initial")]
			initial = 0,
  			[Description("periodic")]
			periodic = 1,
  			[Description("other")]
			other = 2,
  			[Description("assessment")]
			assessment = 3,
  			[Description("noncpc")]
			noncpc = 4,
  			[Description("induction")]
			induction = 5,
  			[Description("annual")]
			annual = 6,
		}
		/// <summary>
		/// The descriptions must match the data_src enum literals 'tm' and 'external'.
		/// </summary>
		public enum EDataSrc
		{
  			[Description("tm")]
			tm = 0,
  			[Description("external")]
			external = 1,
		}
	}
	
}
