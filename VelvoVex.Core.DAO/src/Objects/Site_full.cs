using System;
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;
using System.ComponentModel;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	// GENERATED CODE - DO NOT EDIT
	// Indicate a table of all site fields from site table
	[SqlName("site", false, true, false, false, false)]
	public class Site_full : ISiteKey
	{
		[SqlName("comp_code", true, true, false, false, false)]
		public string CompCode { get; private set; }
		[SqlName("site_no", true, true, false, false, false)]
		public int SiteNo { get; private set; }
		[SqlName("name", false, true, false, false, false)]
		public string Name { get; set; }
		[SqlName("address_1", false, true, false, false, false)]
		public string Address1 { get; set; }
		[SqlName("address_2", false, true, false, false, false)]
		public string Address2 { get; set; }
		[SqlName("address_3", false, true, false, false, false)]
		public string Address3 { get; set; }
		[SqlName("town", false, true, false, false, false)]
		public string Town { get; set; }
		[SqlName("county", false, true, false, false, false)]
		public string County { get; set; }
		[SqlName("post_code", false, true, false, false, false)]
		public string PostCode { get; set; }
		[SqlName("country", false, true, false, false, false)]
		public string Country { get; set; }
		[SqlName("phone_1", false, true, false, false, false)]
		public string Phone1 { get; set; }
		[SqlName("phone_2", false, true, false, false, false)]
		public string Phone2 { get; set; }
		[SqlName("fax", false, true, false, false, false)]
		public string Fax { get; set; }
		[SqlName("email", false, true, false, false, false)]
		public string Email { get; set; }
		[SqlName("billing_email", false, true, false, false, false)]
		public string BillingEmail { get; set; }
		[SqlName("contact_1", false, true, false, false, false)]
		public int? Contact1 { get; set; }
		[SqlName("contact_1_desc", false, true, false, false, false)]
		public string Contact1Desc { get; set; }
		[SqlName("contact_2", false, true, false, false, false)]
		public int? Contact2 { get; set; }
		[SqlName("contact_2_desc", false, true, false, false, false)]
		public string Contact2Desc { get; set; }
		[SqlName("geokey", false, true, false, false, false)]
		public int? Geokey { get; set; }
		[SqlName("gln", false, true, false, false, false)]
		public long? Gln { get; set; }
		[SqlName("date_open", false, true, false, false, false)]
		public DateTime? DateOpen { get; set; }
		[SqlName("date_close", false, true, false, false, false)]
		public DateTime? DateClose { get; set; }
		[SqlName("creation_date", false, true, false, false, false)]
		public DateTime CreationDate { get; set; }
		[SqlName("last_update", false, true, false, true, false)]
		public DateTime LastUpdate { get; set; }
		[SqlName("geofence_radius", false, true, false, false, false)]
		public double? GeofenceRadius { get; set; }
		[SqlName("latitude", false, true, false, false, false)]
		public double? Latitude { get; set; }
		[SqlName("longitude", false, true, false, false, false)]
		public double? Longitude { get; set; }
		[SqlName("account_centre", false, true, false, false, false)]
		public string AccountCentre { get; set; }
		[SqlName("cpc_holder", false, true, false, false, false)]
		public string CpcHolder { get; set; }
		[SqlName("cpc_holder_email", false, true, false, false, false)]
		public string CpcHolderEmail { get; set; }
		[SqlName("tg_account_code", false, true, false, false, false)]
		public string TgAccountCode { get; set; }
		[SqlName("fms_centre", false, true, false, false, false)]
		public string FmsCentre { get; set; }
		[SqlName("parent_site_no", false, true, false, false, false)]
		public int? ParentSiteNo { get; set; }
		[SqlName("chart_location", false, true, false, false, false)]
		public bool ChartLocation { get; set; }
		[SqlName("colour", false, true, false, false, false)]
		public string Colour { get; set; }
		[SqlName("area_rec_id", false, true, false, false, false)]
		public int? AreaRecId { get; set; }
		[SqlName("deleted", false, true, false, false, false)]
		public bool Deleted { get; set; }
		[SqlName("loading_bay_count", false, true, false, false, false)]
		public int? LoadingBayCount { get; set; }
		[SqlName("loading_bay_slot_minutes", false, true, false, false, false)]
		public int? LoadingBaySlotMinutes { get; set; }
		[SqlName("timezone_site", false, true, false, false, false)]
		public string TimezoneSite { get; set; }
		[SqlName("wtd_external_import_effect", false, true, false, false, false)]
		public string _wtdExternalImportEffect
		{
			get
			{
				return WtdExternalImportEffect.GetEnumDescription();
			}
			set
			{
				WtdExternalImportEffect = (EWtdExternalImportEffect)EnumExtension.Parse(typeof(EWtdExternalImportEffect), value);
			}
		}
		public EWtdExternalImportEffect WtdExternalImportEffect { get; set; }
		public enum EWtdExternalImportEffect
		{
			[Description("hide_ignore")]
			hideIgnore,
			[Description("show_ignore")]
			showIgnore,
			[Description("show_use")]
			showUse,
		}
		[SqlName("wtd_worker_allow_add_data_site", false, true, false, false, false)]
		public bool? WtdWorkerAllowAddDataSite { get; set; }
		[SqlName("rd_comp_card", false, true, false, false, false)]
		public string RdCompCard { get; set; }
		
		public override string ToString()
		{
			return $"[Site CompCode='{CompCode}' SiteNo='{SiteNo}' Name='{Name}' Address1='{Address1}' Address2='{Address2}' Address3='{Address3}' Town='{Town}' County='{County}' PostCode='{PostCode}' Country='{Country}' Phone1='{Phone1}' Phone2='{Phone2}' Fax='{Fax}' Email='{Email}' BillingEmail='{BillingEmail}' Contact1='{Contact1}' Contact1Desc='{Contact1Desc}' Contact2='{Contact2}' Contact2Desc='{Contact2Desc}' Geokey='{Geokey}' Gln='{Gln}' DateOpen='{DateOpen.MyDt()}' DateClose='{DateClose.MyDt()}' CreationDate='{CreationDate.MyDt()}' GeofenceRadius='{GeofenceRadius}' Latitude='{Latitude}' Longitude='{Longitude}' AccountCentre='{AccountCentre}' CpcHolder='{CpcHolder}' CpcHolderEmail='{CpcHolderEmail}' TgAccountCode='{TgAccountCode}' FmsCentre='{FmsCentre}' ParentSiteNo='{ParentSiteNo}' ChartLocation='{ChartLocation}' Colour='{Colour}' AreaRecId='{AreaRecId}' Deleted='{Deleted}' LoadingBayCount='{LoadingBayCount}' LoadingBaySlotMinutes='{LoadingBaySlotMinutes}' TimezoneSite='{TimezoneSite}' WtdExternalImportEffect='{WtdExternalImportEffect}' WtdWorkerAllowAddDataSite='{WtdWorkerAllowAddDataSite}' RdCompCard='{RdCompCard}' ]";
		}

		public Site_full(string compCode, int siteNo, string name, string address1, string address2, string address3, string town, string county, string postCode, string country, string phone1, string phone2, string fax, string email, string billingEmail, int? contact1, string contact1Desc, int? contact2, string contact2Desc, int? geokey, long? gln, DateTime? dateOpen, DateTime? dateClose, DateTime creationDate, double? geofenceRadius, double? latitude, double? longitude, string accountCentre, string cpcHolder, string cpcHolderEmail, string tgAccountCode, string fmsCentre, int? parentSiteNo, bool chartLocation, string colour, int? areaRecId, bool deleted, int? loadingBayCount, int? loadingBaySlotMinutes, string timezoneSite, EWtdExternalImportEffect wtdExternalImportEffect, bool? wtdWorkerAllowAddDataSite, string rdCompCard)
		{
			CompCode = compCode;
			SiteNo = siteNo;
			Name = name;
			Address1 = address1;
			Address2 = address2;
			Address3 = address3;
			Town = town;
			County = county;
			PostCode = postCode;
			Country = country;
			Phone1 = phone1;
			Phone2 = phone2;
			Fax = fax;
			Email = email;
			BillingEmail = billingEmail;
			Contact1 = contact1;
			Contact1Desc = contact1Desc;
			Contact2 = contact2;
			Contact2Desc = contact2Desc;
			Geokey = geokey;
			Gln = gln;
			DateOpen = dateOpen;
			DateClose = dateClose;
			CreationDate = creationDate;
			GeofenceRadius = geofenceRadius;
			Latitude = latitude;
			Longitude = longitude;
			AccountCentre = accountCentre;
			CpcHolder = cpcHolder;
			CpcHolderEmail = cpcHolderEmail;
			TgAccountCode = tgAccountCode;
			FmsCentre = fmsCentre;
			ParentSiteNo = parentSiteNo;
			ChartLocation = chartLocation;
			Colour = colour;
			AreaRecId = areaRecId;
			Deleted = deleted;
			LoadingBayCount = loadingBayCount;
			LoadingBaySlotMinutes = loadingBaySlotMinutes;
			TimezoneSite = timezoneSite;
			WtdExternalImportEffect = wtdExternalImportEffect;
			WtdWorkerAllowAddDataSite = wtdWorkerAllowAddDataSite;
			RdCompCard = rdCompCard;
		}
		private Site_full(string compCode, int siteNo, string name, string address1, string address2, string address3, string town, string county, string postCode, string country, string phone1, string phone2, string fax, string email, string billingEmail, int? contact1, string contact1Desc, int? contact2, string contact2Desc, int? geokey, long? gln, DateTime? dateOpen, DateTime? dateClose, DateTime creationDate, DateTime lastUpdate, double? geofenceRadius, double? latitude, double? longitude, string accountCentre, string cpcHolder, string cpcHolderEmail, string tgAccountCode, string fmsCentre, int? parentSiteNo, bool chartLocation, string colour, int? areaRecId, bool deleted, int? loadingBayCount, int? loadingBaySlotMinutes, string timezoneSite, string wtdExternalImportEffect, bool? wtdWorkerAllowAddDataSite, string rdCompCard)
		{
			CompCode = compCode;
			SiteNo = siteNo;
			Name = name;
			Address1 = address1;
			Address2 = address2;
			Address3 = address3;
			Town = town;
			County = county;
			PostCode = postCode;
			Country = country;
			Phone1 = phone1;
			Phone2 = phone2;
			Fax = fax;
			Email = email;
			BillingEmail = billingEmail;
			Contact1 = contact1;
			Contact1Desc = contact1Desc;
			Contact2 = contact2;
			Contact2Desc = contact2Desc;
			Geokey = geokey;
			Gln = gln;
			DateOpen = dateOpen;
			DateClose = dateClose;
			CreationDate = creationDate;
			LastUpdate = lastUpdate;
			GeofenceRadius = geofenceRadius;
			Latitude = latitude;
			Longitude = longitude;
			AccountCentre = accountCentre;
			CpcHolder = cpcHolder;
			CpcHolderEmail = cpcHolderEmail;
			TgAccountCode = tgAccountCode;
			FmsCentre = fmsCentre;
			ParentSiteNo = parentSiteNo;
			ChartLocation = chartLocation;
			Colour = colour;
			AreaRecId = areaRecId;
			Deleted = deleted;
			LoadingBayCount = loadingBayCount;
			LoadingBaySlotMinutes = loadingBaySlotMinutes;
			TimezoneSite = timezoneSite;
			_wtdExternalImportEffect = wtdExternalImportEffect;
			WtdWorkerAllowAddDataSite = wtdWorkerAllowAddDataSite;
			RdCompCard = rdCompCard;
		}
		public string Update(ISql sql)
		{
			string q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}
		public string Insert(ISql sql)
		{
			string q = SqlAtt.GetInsertQuery(this, false);
			sql.ExecNon(q);
			return q;
		}

		public static Site_full Select(ISql sql, string compCode, uint siteNo)
		{
			string where = "comp_code = " + sql.Esc(compCode) + " AND site_no = " + sql.Esc(siteNo);
			List<Site_full> rv = SelectList(sql, where);
			if (rv.Count == 0) return null;
			return rv[0];
		}
		public static List<Site_full> SelectList(ISql sql, string where = null)
		{
			List<Site_full> rv = new List<Site_full>();
			string query = "SELECT comp_code, site_no, name, address_1, address_2, address_3, town, county, post_code, country, phone_1, phone_2, fax, email, billing_email, contact_1, contact_1_desc, contact_2, contact_2_desc, geokey, gln, date_open, date_close, creation_date, last_update, geofence_radius, latitude, longitude, account_centre, cpc_holder, cpc_holder_email, tg_account_code, fms_centre, parent_site_no, chart_location, colour, area_rec_id, deleted, loading_bay_count, loading_bay_slot_minutes, timezone_site, wtd_external_import_effect, wtd_worker_allow_add_data_site, rd_comp_card FROM site";
			if(!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			int i = 0;
			using (var reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					i = 0;
					Site_full obj = new Site_full(
						reader.GetString(i++),
						reader.GetInt32(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetStringN(i++),
						reader.GetInt32N(i++),
						reader.GetString(i++),
						reader.GetInt32N(i++),
						reader.GetString(i++),
						reader.GetInt32N(i++),
						reader.GetInt64N(i++),
						reader.GetDateTimeN(i++),
						reader.GetDateTimeN(i++),
						reader.GetDateTime(i++),
						reader.GetDateTime(i++),
						reader.GetDoubleN(i++),
						reader.GetDoubleN(i++),
						reader.GetDoubleN(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetString(i++),
						reader.GetStringN(i++),
						reader.GetString(i++),
						reader.GetInt32N(i++),
						reader.GetBoolean(i++),
						reader.GetStringN(i++),
						reader.GetInt32N(i++),
						reader.GetBoolean(i++),
						reader.GetInt32N(i++),
						reader.GetInt32N(i++),
						reader.GetStringN(i++),
						reader.GetString(i++),
						reader.GetBooleanN(i++),
						reader.GetStringN(i++)
					);
					rv.Add(obj);
				}
			}
			return rv;
			}
		}
}
