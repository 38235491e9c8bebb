/*
 * Carries one assessment result keyed by the Comp_code and Mem_code strings. Expiry and Pass are
 * nullable, so unknown values stay null. ToString prints every field, passing the expiry through
 * MyDate.
 */
using System;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    public class Assessment
    {
        public string Comp_code { get; set; }

        public string Mem_code { get; set; }

        public DateTime? Expiry { get; set; }

        public bool? Pass { get; set; }

        public string Grade { get; set; }


        public override string ToString()
        {
            return string.Format(@"[Assessment Comp_code='{0}' Mem_code='{1}' Expiry='{2}' Pass='{3}' Grade='{4}']", this.Comp_code, this.Mem_code, this.Expiry.MyDate(), this.Pass, this.Grade);
        }

        //default constructor
        public Assessment()
        { }
    }
}
