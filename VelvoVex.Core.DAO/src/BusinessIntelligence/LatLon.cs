/*
 * Holds one timestamped position with speed in km/h and a heading, all settable after
 * construction. ToString prints latitude and longitude to six decimals and speed to one.
 */
using System;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    public class LatLon
    {
        public DateTime MgT { get; set; }
        public Decimal MgLat { get; set; }
        public Decimal MgLon { get; set; }
        public Decimal MgSpeedKmH { get; set; }
        /// <summary>
        /// Whole number with no range check.
        /// </summary>
        public Int32 MgHeading { get; set; }

        public LatLon(DateTime mgT, Decimal mgLat, Decimal mgLon, Decimal mgSpeedKmH, Int32 mgHeading)
        {
            MgT = mgT;
            MgLat = mgLat;
            MgLon = mgLon;
            MgSpeedKmH = mgSpeedKmH;
            MgHeading = mgHeading;
        }
        public override string ToString()
        {
            return $"[LatLon mgT='{MgT.MyDt()}' mgLat='{MgLat:0.000000}' mgLon='{MgLon:0.000000}' mgSpeedKmH='{MgSpeedKmH:0.0}' mgHeading='{MgHeading}']";

        } // ()
    }
}
