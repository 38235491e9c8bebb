/*
 * Carries one event's company, member, site, code, texts, service, style, time and link, and
 * writes it to or reads it back from the events table through the Events data object. Service and
 * Style are stored as their enum names, which Get parses back.
 */
using VelvoVex.Core.DAO.Interface;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;

namespace VelvoVex.Core.DAO.BI.Objects
{
	public class EventBase : IEvent
	{
		public string CompCode { get; set; }
		public int MemCode { get; set; }
		public int Site { get; set; }
		public int EventCode { get; set; }
		public string ExtraDetail { get; set; }
		public string EventText { get; set; }
		public EService Service { get; set; }
		public EStyle Style { get; set; }
		public DateTime T { get; set; }
		public string Url { get; set; }

		public EventBase(string comp, int mem, int site, int eventCode, string detail, string eventText, EService service, EStyle style, DateTime t, string url)
		{
			CompCode = comp;
			ExtraDetail = detail;
			EventText = eventText;
			Service = service;
			Style = style;
			T = t;
			Url = url;
			MemCode = mem;
			Site = site;
			EventCode = eventCode;
		}

		public void SendEventMail(String body)
		{
			String[] arrToAddress = { "events@mail.example" };
			SendMailExternal mail = new SendMailExternal(body, "DCRS3 Event", arrToAddress);
		}

		public virtual void Store(ISql sql)
		{
			// Columns this event has no value for are passed as null.
			Events evt = new Events(T, CompCode, null, null, null, null, MemCode, Site, Service.ToString(), EventCode, EventText, ExtraDetail, null, null, null, Style.ToString(), Url);
			evt.Insert(sql);
		}

		/// <summary>
		/// Reads the events row with this id back into an event; null where there is none.
		/// </summary>
		public virtual IEvent Get(ISql sql, int id)
		{
			Events evt = Events.Select(sql, id);
			if (evt == null)
				return null;
			// Null member, site and event codes come back as 0, and Enum.Parse throws if a stored
			// service or style name is not a member.
			return new EventBase(evt.CompCode, evt.MemCode ?? 0, evt.Site ?? 0, evt.EventCode ?? 0, evt.ExtraDetail, evt.EventText,
				Enum.Parse<EService>(evt.Service), Enum.Parse<EStyle>(evt.Style), evt.T, evt.Url);
		}

		public virtual void Store()
		{
			using (ISql sqlMain = SqlConnections.OpenMain())
			{
				// The row goes to the company's own connection, opened from the main one, and both
				// are disposed when the insert returns or throws.
				using (ISql sqlPar = SqlConnections.OpenPar(sqlMain, CompCode))
				{
					Events evt = new Events(T, CompCode, null, null, null, null, MemCode, Site, Service.ToString(), EventCode, EventText, ExtraDetail, null, null, null, Style.ToString(), Url);
					evt.Insert(sqlPar);
				}
			}
		}
	}
}
