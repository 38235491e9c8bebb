/*
 * Small holders for XML state that has been read and for week-rest statistics. TMarker and
 * XMLRecord keep XML text with its times, and their values are set only in their constructors.
 * TWeekRestStats is written by XmlSerializer as two attributes.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using VelvoVex.Core.DAO;

namespace VelvoVex.Tachomaster.DriversHours.Base
{
    // Holds the xml state read.
    public class TMarker
    { // Not serializable
        public TMarker(String xml, DateTime dt, int month)
        {
            this.dt = dt;
            this.xml = xml;
            this.month = month;
        }

        public String xml
        {
            private set;
            get;
        }

        public DateTime dt
        {
            private set;
            get;
        }

        public int month
        {
            private set;
            get;
        }
    }

    // Holds the xml state read.
    public class XMLRecord 
    { // Not serializable
        public XMLRecord(String xml, DateTime endParseTime)
        {
            this.Xml = xml;
            this.EndParseTime = endParseTime;
        }

        /// <summary>
        /// Null or empty Xml counts as not found.
        /// </summary>
        public bool IsFound { get { return !String.IsNullOrEmpty(Xml); } }

        public String Xml
        {
            private set;
            get;
        }

        public DateTime EndParseTime
        {
            private set;
            get;
        }
    }

    public class TWeekRestStats
    {
        [XmlAttribute]
        public int weekRestLength;
        [XmlAttribute]
        public DateTime startRest;
    }
}
