/*
 * Adds the payment state enum and a demo-membership check to TgPayment. The Description strings on
 * EPayState are the text stored in the pay_state column, because _payState converts between that
 * text and PayState. TestDemo queries membership and service to decide whether a company currently
 * counts as a demo company for the RTD service type.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Data;
using System.Text;
using System.Diagnostics.Contracts;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Lib;

using VelvoVex.Core.DAO.Cache;



namespace VelvoVex.Core.DAO.Objects
{
	//**********************************************************
	// Class Base TgPayment:
	//**********************************************************

	public partial class TgPayment
	{
		#region Extra members

		/// <summary>
		/// Each Description is the exact text stored in pay_state, so renaming one changes what is
		/// written and what stored rows must contain.
		/// </summary>
		public enum EPayState
		{
			[Description("toCheck")]	ToCheck,
			[Description("ok")]			Ok,
			[Description("ignore")]		Ignore
		}

		public EPayState PayState { get; private set; }
		#endregion Extra members

		#region Test demos

		public static class TestDemo
		{
			const string ServiceType = "RTD";

			//**********************************************************
			/// <summary>
			/// Test the demo-company data in RTD's database
			/// </summary>
			public static bool Test(ISql sqlMain, string compCode)
			{
				string serviceCode;
				bool result = Test(sqlMain, compCode, out serviceCode);
				return result;
			}

			//**********************************************************
			/// <summary>
			/// Test the demo-company data in RTD's database
			/// </summary>
			public static bool Test(ISql sqlMain, string compCode, out string serviceCode)
			{
				string countryCode = CompanyCache.Get(sqlMain, compCode).ServiceCountry;
				bool isDemoCompany = false;

				string sqlQuery = 
					"SELECT " +
						" membership_status, " +
						" demo_expiry, " +
						" service.service_code " +
						" FROM membership " +
						" JOIN service ON service.service_code = membership.service_code AND service.country_code = " + SqlBase.esc(countryCode) +
						" WHERE service_type = " + SqlBase.esc(ServiceType) +
						" AND comp_code = " + SqlBase.esc(compCode);

				using (IRtMySqlDataReader reader = sqlMain.Exec(sqlQuery))
				{
					// A company with no matching membership row throws instead of returning false;
					// only the first row is read.
					if (!reader.Read())
					{
						throw new Exception("This company " + compCode + " does not seem to have membership of any Tachomaster products.");
					}
					string memStatus = reader.GetString(0);
					switch (memStatus)
					{
						case "demo":
						case "live":
							DateTime expire;
							try
							{
								expire = reader.GetDateTime(1);
							}
							catch (Exception x)
							{
								throw new Exception("Company " + compCode + " has an illigal demo_expiry value in membership:\r\n" + x.Message);
							}
							// Expiry is compared with local midnight today, so an expiry dated
							// today still counts: 00:00 today is not earlier than today and gives
							// true, while any time yesterday gives false.
							DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
							if (expire < today)
							{
								isDemoCompany = false;  // expired
							}
							else
							{
								isDemoCompany = true;
							}
							break;
						// This status counts as demo whatever demo_expiry holds, and that column
						// is not read.
						case "demo_reset_on_next_login":
							isDemoCompany = true;
							break;
						default:
							isDemoCompany = false;
							break;
					}
					// serviceCode is assigned only when a row was found, because the no-row case
					// throws first.
					serviceCode = reader.GetString(2);
					return isDemoCompany;
				}

			}

		}
		#endregion Test demos
	}
}
