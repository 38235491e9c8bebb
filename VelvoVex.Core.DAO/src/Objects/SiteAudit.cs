/*
 * Holds one row of the site_audit table: a site's fields plus an insert/update/delete marker, a
 * row id and a time column. SqlName attributes tie the class and each property to a table or
 * column name, and the Dml enum reaches the mapping as text through _dml. SelectList builds a
 * SELECT with an optional WHERE clause, reads each record column by column in a fixed order and
 * passes the values to the private constructor. Select narrows that to a single id. A public
 * constructor builds an instance in code without Id or T, and ToString renders every field except
 * T.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Maps the class to the site_audit table; the SqlName attributes on the properties name each
    /// column, and SelectList's column list uses the same names.
    /// </summary>
    [SqlName("site_audit")]
    public class SiteAudit
    {

        /// <summary>
        /// Primary key of the audit row. It has a private setter and is filled only by the private
        /// constructor from a read row, so an instance built with the public constructor keeps the
        /// default 0.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public int Id { get; private set; }

        /// <summary>
        /// Time column of the row; the extra positional flags on this attribute are passed to
        /// SqlName as given. Like Id, it is filled only when read from the database, so the public
        /// constructor leaves it at DateTime.MinValue.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }

        /// <summary>
        /// Text form of Dml for column mapping. The getter asks EnumExtension for the description
        /// of the current value, and the setter parses text back into EDml through EnumExtension,
        /// so assigning "update" here sets Dml to EDml.update.
        /// </summary>
        [SqlName("dml")]
        public string _dml
        { get => EnumExtension.GetEnumDescription(this.Dml); set => this.Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
        /// <summary>
        /// Typed operation marker. It carries no SqlName, so its column is reached only through
        /// _dml.
        /// </summary>
        public EDml Dml { get; private set; }

        /// <summary>
        /// Each member's Description text equals its name, which lets _dml turn the stored strings
        /// back into members; a new member needs a matching Description.
        /// </summary>
        public enum EDml
        {

            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete
        }

        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        [SqlName("site_no")]
        public int SiteNo { get; private set; }

        [SqlName("name")] public string Name { get; private set; }

        [SqlName("address_1")] public string Address1 { get; private set; }

        [SqlName("address_2")] public string Address2 { get; private set; }

        [SqlName("address_3")] public string Address3 { get; private set; }

        [SqlName("town")] public string Town { get; private set; }

        [SqlName("county")] public string County { get; private set; }

        [SqlName("post_code")] public string PostCode { get; private set; }

        [SqlName("country")] public string Country { get; private set; }

        [SqlName("phone_1")] public string Phone1 { get; private set; }

        [SqlName("phone_2")] public string Phone2 { get; private set; }

        [SqlName("fax")] public string Fax { get; private set; }

        [SqlName("email")] public string Email { get; private set; }

        [SqlName("billing_email")] public string BillingEmail { get; private set; }

        /// <summary>
        /// Contact1 and Contact2 are nullable ids, each followed by a free-text description column
        /// that is read right after it.
        /// </summary>
        [SqlName("contact_1")] public int? Contact1 { get; private set; }

        [SqlName("contact_1_desc")] public string Contact1Desc { get; private set; }

        [SqlName("contact_2")] public int? Contact2 { get; private set; }

        [SqlName("contact_2_desc")] public string Contact2Desc { get; private set; }

        [SqlName("geokey")] public int? Geokey { get; private set; }

        [SqlName("gln")] public long? Gln { get; private set; }

        [SqlName("date_open")] public DateTime? DateOpen { get; private set; }

        [SqlName("date_close")] public DateTime? DateClose { get; private set; }

        [SqlName("creation_date")] public DateTime? CreationDate { get; private set; }

        [SqlName("geofence_radius")] public double? GeofenceRadius { get; private set; }

        [SqlName("latitude")] public double? Latitude { get; private set; }

        [SqlName("longitude")] public double? Longitude { get; private set; }

        [SqlName("account_centre")] public string AccountCentre { get; private set; }

        [SqlName("cpc_holder")] public string CpcHolder { get; private set; }

        [SqlName("cpc_holder_email")] public string CpcHolderEmail { get; private set; }

        [SqlName("tg_account_code")] public string TgAccountCode { get; private set; }

        [SqlName("fms_centre")] public string FmsCentre { get; private set; }
        [SqlName("parent_site_no")] public int? ParentSiteNo { get; private set; }

        /// <summary>
        /// ChartLocation and Deleted are plain bool, unlike the nullable WtdWorkerAllowAddDataSite,
        /// so SelectList reads them with GetBoolean rather than GetBooleanN.
        /// </summary>
        [SqlName("chart_location")] public Boolean ChartLocation { get; private set; }

        [SqlName("colour")] public string Colour { get; private set; }

        [SqlName("area_rec_id")] public int? AreaRecId { get; private set; }

        [SqlName("deleted")] public Boolean Deleted { get; private set; }

        [SqlName("loading_bay_count")] public int? LoadingBayCount { get; private set; }

        [SqlName("loading_bay_slot_minutes")] public int? LoadingBaySlotMinutes { get; private set; }

        [SqlName("timezone_site")] public string TimezoneSite { get; private set; }

        [SqlName("wtd_external_import_effect")] public String WtdExternalImportEffect { get; private set; }

        [SqlName("wtd_worker_allow_add_data_site")] public bool? WtdWorkerAllowAddDataSite { get; private set; }

        [SqlName("rd_comp_card")] public string RdCompCard { get; private set; }


        /// <summary>
        /// Builds a one-line description of every field except T; the debugger steps over it.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Placeholders {0} to {44} match the 45 array entries by position, so inserting a
            // field means renumbering every later placeholder. The three nullable dates are
            // formatted with MyDt first.
            return string.Format("[SiteAudit Id='{0}' Dml='{1}' CompCode='{2}' SiteNo='{3}' Name='{4}' Address1='{5}' Address2='{6}' Address3='{7}' Town='{8}' County='{9}' PostCode='{10}' Country='{11}' Phone1='{12}' Phone2='{13}' Fax='{14}' Email='{15}' BillingEmail='{16}' Contact1='{17}' Contact1Desc='{18}' Contact2='{19}' Contact2Desc='{20}' Geokey='{21}' Gln='{22}' DateOpen='{23}' DateClose='{24}' CreationDate='{25}' GeofenceRadius='{26}' Latitude='{27}' Longitude='{28}' AccountCentre='{29}' CpcHolder='{30}' CpcHolderEmail='{31}' TgAccountCode='{32}' FmsCentre='{33}' ParentSiteNo='{34}' ChartLocation='{35}' Colour='{36}' AreaRecId='{37}' Deleted='{38}' LoadingBayCount='{39}' LoadingBaySlotMinutes='{40}' TimezoneSite='{41}' WtdExternalImportEffect='{42}' WtdWorkerAllowAddDataSite='{43}' RdCompCard='{44}' ]", new object[] {this.Id,
            this.Dml,
            this.CompCode,
            this.SiteNo,
            this.Name,
            this.Address1,
            this.Address2,
            this.Address3,
            this.Town,
            this.County,
            this.PostCode,
            this.Country,
            this.Phone1,
            this.Phone2,
            this.Fax,
            this.Email,
            this.BillingEmail,
            this.Contact1,
            this.Contact1Desc,
            this.Contact2,
            this.Contact2Desc,
            this.Geokey,
            this.Gln,
            this.DateOpen.MyDt(),
            this.DateClose.MyDt(),
            this.CreationDate.MyDt(),
            this.GeofenceRadius,
            this.Latitude,
            this.Longitude,
            this.AccountCentre,
            this.CpcHolder,
            this.CpcHolderEmail,
            this.TgAccountCode,
            this.FmsCentre,
            this.ParentSiteNo,
            this.ChartLocation,
            this.Colour,
            this.AreaRecId,
            this.Deleted,
            this.LoadingBayCount,
            this.LoadingBaySlotMinutes,
            this.TimezoneSite,
            this.WtdExternalImportEffect,
            this.WtdWorkerAllowAddDataSite,
            this.RdCompCard});
        }

        /// <summary>
        /// Builds an instance in code from an operation and all site fields. Id and T are not
        /// parameters and keep their defaults, and Dml is set directly as an enum with no text
        /// parsing.
        /// </summary>
        [DebuggerStepThrough]
        public SiteAudit(EDml dml, string compCode, int siteNo, string name, string address1, string address2, string address3, string town, string county, string postCode, string country, string phone1, string phone2, string fax, string email, string billingEmail, int? contact1, string contact1Desc, int? contact2, string contact2Desc, int? geokey, long? gln, DateTime? dateOpen, DateTime? dateClose, DateTime? creationDate, double? geofenceRadius, double? latitude, double? longitude, string accountCentre, string cpcHolder, string cpcHolderEmail, string tgAccountCode, string fmsCentre, int? parentSiteNo, bool chartLocation, string colour, int? areaRecId, bool deleted, int? loadingBayCount, int? loadingBaySlotMinutes, string timezoneSite, string wtdExternalImportEffect, bool? wtdWorkerAllowAddDataSite, string rdCompCard)
        {
            this.Dml = dml;
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.Name = name;
            this.Address1 = address1;
            this.Address2 = address2;
            this.Address3 = address3;
            this.Town = town;
            this.County = county;
            this.PostCode = postCode;
            this.Country = country;
            this.Phone1 = phone1;
            this.Phone2 = phone2;
            this.Fax = fax;
            this.Email = email;
            this.BillingEmail = billingEmail;
            this.Contact1 = contact1;
            this.Contact1Desc = contact1Desc;
            this.Contact2 = contact2;
            this.Contact2Desc = contact2Desc;
            this.Geokey = geokey;
            this.Gln = gln;
            this.DateOpen = dateOpen;
            this.DateClose = dateClose;
            this.CreationDate = creationDate;
            this.GeofenceRadius = geofenceRadius;
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.AccountCentre = accountCentre;
            this.CpcHolder = cpcHolder;
            this.CpcHolderEmail = cpcHolderEmail;
            this.TgAccountCode = tgAccountCode;
            this.FmsCentre = fmsCentre;
            this.ParentSiteNo = parentSiteNo;
            this.ChartLocation = chartLocation;
            this.Colour = colour;
            this.AreaRecId = areaRecId;
            this.Deleted = deleted;
            this.LoadingBayCount = loadingBayCount;
            this.LoadingBaySlotMinutes = loadingBaySlotMinutes;
            this.TimezoneSite = timezoneSite;
            this.WtdExternalImportEffect = wtdExternalImportEffect;
            this.WtdWorkerAllowAddDataSite = wtdWorkerAllowAddDataSite;
            this.RdCompCard = rdCompCard;
        }

        /// <summary>
        /// Called by SelectList for each row read from site_audit. Its parameter order matches the
        /// SELECT column order exactly, and dml arrives as text.
        /// </summary>
        [DebuggerStepThrough]
        private SiteAudit(int id, DateTime t, string dml, string compCode, int siteNo, string name, string address1, string address2, string address3, string town, string county, string postCode, string country, string phone1, string phone2, string fax, string email, string billingEmail, int? contact1, string contact1Desc, int? contact2, string contact2Desc, int? geokey, long? gln, DateTime? dateOpen, DateTime? dateClose, DateTime? creationDate, double? geofenceRadius, double? latitude, double? longitude, string accountCentre, string cpcHolder, string cpcHolderEmail, string tgAccountCode, string fmsCentre, int? parentSiteNo, bool chartLocation, string colour, int? areaRecId, bool deleted, int? loadingBayCount, int? loadingBaySlotMinutes, string timezoneSite, string wtdExternalImportEffect, bool? wtdWorkerAllowAddDataSite, string rdCompCard)
        {
            this.Id = id;
            this.T = t;
            // Assigns through _dml rather than Dml, so the stored string is parsed into EDml.
            this._dml = dml;
            this.CompCode = compCode;
            this.SiteNo = siteNo;
            this.Name = name;
            this.Address1 = address1;
            this.Address2 = address2;
            this.Address3 = address3;
            this.Town = town;
            this.County = county;
            this.PostCode = postCode;
            this.Country = country;
            this.Phone1 = phone1;
            this.Phone2 = phone2;
            this.Fax = fax;
            this.Email = email;
            this.BillingEmail = billingEmail;
            this.Contact1 = contact1;
            this.Contact1Desc = contact1Desc;
            this.Contact2 = contact2;
            this.Contact2Desc = contact2Desc;
            this.Geokey = geokey;
            this.Gln = gln;
            this.DateOpen = dateOpen;
            this.DateClose = dateClose;
            this.CreationDate = creationDate;
            this.GeofenceRadius = geofenceRadius;
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.AccountCentre = accountCentre;
            this.CpcHolder = cpcHolder;
            this.CpcHolderEmail = cpcHolderEmail;
            this.TgAccountCode = tgAccountCode;
            this.FmsCentre = fmsCentre;
            this.ParentSiteNo = parentSiteNo;
            this.ChartLocation = chartLocation;
            this.Colour = colour;
            this.AreaRecId = areaRecId;
            this.Deleted = deleted;
            this.LoadingBayCount = loadingBayCount;
            this.LoadingBaySlotMinutes = loadingBaySlotMinutes;
            this.TimezoneSite = timezoneSite;
            this.WtdExternalImportEffect = wtdExternalImportEffect;
            this.WtdWorkerAllowAddDataSite = wtdWorkerAllowAddDataSite;
            this.RdCompCard = rdCompCard;
        }

        /// <summary>
        /// Returns the row with the given id, or null when none matches; if several rows came back,
        /// only the first is returned.
        /// </summary>
        [DebuggerStepThrough]
        public static SiteAudit Select(ISql sql, int id)
        {
            // The id goes through sql.Esc before it is joined into the clause, so id 7 gives "id =
            // " followed by the escaped 7.
            var where = "id = " + sql.Esc(id);
            var l = SiteAudit.SelectList(sql, where);
            if(l.Count == 0) return null;
            return l[0];
        }

        /// <summary>
        /// Returns every matching row in a new list, which is empty when none match. The where text
        /// is appended unchanged after WHERE, so callers pass a complete condition written with
        /// this table's column names; null or empty reads the whole table.
        /// </summary>
        [DebuggerStepThrough]
        public static List<SiteAudit> SelectList(ISql sql, string where = null)
        {
            List<SiteAudit> l = new List<SiteAudit>();
            // The column order here fixes the ordinal each value is read from, and it must match
            // the private constructor's parameter order. Adding a column means changing this list,
            // the reader call sequence and the constructor together.
            string query = "SELECT id, t, dml, comp_code, site_no, name, address_1, address_2, address_3, town, county, post_code, country, phone_1, phone_2, fax, email, billing_email, contact_1, contact_1_desc, contact_2, contact_2_desc, geokey, gln, date_open, date_close, creation_date, geofence_radius, latitude, longitude, account_centre, cpc_holder, cpc_holder_email, tg_account_code, fms_centre, parent_site_no, chart_location, colour, area_rec_id, deleted, loading_bay_count, loading_bay_slot_minutes, timezone_site, wtd_external_import_effect, wtd_worker_allow_add_data_site, rd_comp_card FROM site_audit";
            if(!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }
            // ordinal holds the index of the column being read; each getter call uses the current
            // value and then advances it by one.
            int ordinal = 0;
            // The using block disposes the reader after the last row, and also when a read throws.
            using(var reader = sql.Exec(query))
            {
                while(reader.Read())
                {
                    // Reset for each record so that every row's reads start again at column 0.
                    ordinal = 0;
                    // Getters ending in N are used where the target is nullable. C# evaluates
                    // arguments left to right, so the ordinal++ sequence reads columns 0 to 45 in
                    // SELECT order.
                    SiteAudit item = new SiteAudit(reader.GetInt32(ordinal++),reader.GetDateTime(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetInt32(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetStringN(ordinal++),reader.GetInt32N(ordinal++),reader.GetString(ordinal++),reader.GetInt32N(ordinal++),reader.GetString(ordinal++),reader.GetInt32N(ordinal++),reader.GetInt64N(ordinal++),reader.GetDateTimeN(ordinal++),reader.GetDateTimeN(ordinal++),reader.GetDateTimeN(ordinal++),reader.GetDoubleN(ordinal++),reader.GetDoubleN(ordinal++),reader.GetDoubleN(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetString(ordinal++),reader.GetStringN(ordinal++),reader.GetString(ordinal++),reader.GetInt32N(ordinal++),reader.GetBoolean(ordinal++),reader.GetStringN(ordinal++),reader.GetInt32N(ordinal++),reader.GetBoolean(ordinal++),reader.GetInt32N(ordinal++),reader.GetInt32N(ordinal++),reader.GetStringN(ordinal++),reader.GetString(ordinal++),reader.GetBooleanN(ordinal++),reader.GetStringN(ordinal++));
                    l.Add(item);
                }
            }
            // Rows come back in whatever order the query yields them, because no ORDER BY is
            // added.
            return l;
        }
    }
}
