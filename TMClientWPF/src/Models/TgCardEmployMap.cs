/*
 * Per-member, per-day map row of Employed, TachoData and VehMatch flags with server states;
 * MemCode and MapDay are both declared in the unique SQLite index MemCodeMapDay.
 */
using System;

namespace TMClientWPF.Models
{
    public class TgCardEmployMap
    {
        [SQLite.Indexed(Name = "MemCodeMapDay", Order = 1, Unique = true)]
        public int MemCode { get; set; }

        [SQLite.Indexed(Name = "MemCodeMapDay", Order = 1, Unique = true)]
        public DateTime MapDay { get; set; }

        public bool Employed { get; set; }

        public bool TachoData { get; set; }

        public bool VehMatch { get; set; }

        public MapServerStates ServerStates { get; set; }
    }
}
