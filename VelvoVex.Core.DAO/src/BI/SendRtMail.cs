/*
 * Stores an internal message as two rows. The first is a text row holding the body, the optional
 * body token and the encoded variables. The second is a mail row in the recipient's inbox that
 * points at that text by its TextId. Both inserts can run in one transaction, and any failure is
 * recorded through RTException rather than thrown.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Foundation.BaseException;
using System.Collections.Generic;
using System.Linq;
using System;
using VelvoVex.Core.DAO.Objects;
using sd = System.Diagnostics;
using VelvoVex.Core.DAO.Cache;

namespace VelvoVex.Core.DAO.BI
{
	public static class SendRtMail
	{
		public struct VarNameValue
		{
			public EVarName Name;
			public string Value;

			public VarNameValue(EVarName name, object value)
			{
				Name = name;
				// Value is converted to text at construction, so value must not be null.
				Value = value.ToString();
			}

			public override string ToString()
			{
				return string.Format("[VarNameValue Name='{0}' Value='{1}']", Name, Value);
			}
		}

		public enum EVarName
		{
			mem_code,
			uploaded,
			site,
			image,
			tgm_id,
			veh_code
		}

		public enum ETextToken
		{
			CORRUPT_DRIVERS_CARD_MESSAGE,
			CORRUPT_VU_IMAGE_MESSAGE,
			MEMBER_UNDELETED_BY_TGM
		}

		public enum ESubjectToken
		{
			CORRUPT_DRIVERS_CARD_SUBJECT,
			CORRUPT_VU_IMAGE_SUBJECT,
			MEMBER_UNDELETED_BY_TGM
		}

		public static IEnumerable<VarNameValue> GetVars(params VarNameValue[] vars)
		{
			return vars;
		}

		public static void Send(
			Sql sqlMain,
			string fromComp,
			string toComp,
			string subject,
			RtMail.EService service,
			string fromName,
			string body,
			int? fromMem = null,
			int? toMem = null,
			ETextToken? tokenBody = null,
			ESubjectToken? tokenSubject = null,
			IEnumerable<VarNameValue> vars = null,
			bool useTransactions = false,
			int? toSite = null)
		{
			try
			{
				if (useTransactions)
				{
					sqlMain.TransactionStart();
				}

				string varText;

				if (vars != null)
				{
					// Each pair is URL-escaped and joined as name=value with '&', so mem_code 42
					// and site 7 give "mem_code=42&site=7". Without vars the field is an empty
					// string.
					varText = string.Join("&", vars.Select(x => string.Format("{0}={1}", Uri.EscapeDataString(x.Name.ToString()), Uri.EscapeDataString(x.Value))).ToArray());
				}
				else
				{
					varText = "";
				}

				RtMailText mt = new RtMailText(
				body,
				tokenBody == null ? "" : tokenBody.ToString(),
				varText);

				// The text row goes in first because the mail row needs its generated TextId.
				mt.Insert(sqlMain);

				RtMail m = new RtMail(
					toComp,
					toMem,
					null,		//notes
					toSite,
					"inbox",
					fromComp,
					fromMem.GetValueOrDefault(),
					"",			//fromAddress
					fromName,
					service,
					subject,
					tokenSubject == null ? "" : tokenSubject.ToString(),
					RtMail.EState.@new,
					mt.TextId);
				m.Insert(sqlMain);

				if (useTransactions)
				{
					sqlMain.TransactionCommit();
				}
			}
			catch (Exception ex)
			{
				// A failed rollback is swallowed so that the original exception is still recorded.
				// Without transactions, rows already inserted stay in place.
				try
				{
					if (useTransactions)
					{
						sqlMain.TransactionRollback();
					}
				}
				catch
				{ 
				}
				RTException.AddException(ex);
			}
		}
	}
}
