/*
 * An event tied to the dcrs3 service which, when stored, writes the base event row and then a
 * linked Dcrs3Events row holding the profile, the historic flag and the event time.
 */
using VelvoVex.Core.DAO.Interface;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;

namespace VelvoVex.Core.DAO.BI.Objects
{
	public class DcrsEvent : EventBase
	{
		public int Profile { get; set; }
		public bool Historic { get; set; }
		
		public DcrsEvent(int profile, string comp, int mem, int site, int eventCode, string detail, string eventText, EStyle style, DateTime t, string url, bool historic)
			: base(comp, mem, site, eventCode, detail, eventText, EService.dcrs3, style, t, url)
		{
			Profile = profile;
			Historic = historic;
		}

		public override void Store(ISql sql)
		{
			base.Store(sql);
			// LastInsertID is read right after base.Store on the same connection, so the child row
			// gets the id of the event row just inserted.
			Dcrs3Store((int)sql.LastInsertID, sql);
		}

		private void Dcrs3Store(int id, ISql sql)
		{
			VelvoVex.Core.DAO.Objects.Dcrs3Events dcrs = new VelvoVex.Core.DAO.Objects.Dcrs3Events(id, T, Profile, Historic);
			dcrs.Insert(sql);
		}
	}
}
