/*
 * A flag that stamps the owner's current minute when set, and reads as cleared once more than 24
 * hours of that clock have passed. The plain fields serialize to XML; the owner reference does
 * not.
 */
using System.Xml.Serialization;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    public class DayFlag
    {
        public int iTimeSet;
        public bool bSet;

        [XmlIgnore]
        internal DriverHours dh;

        [XmlIgnore]
        public int TimeSet
        {
            get
            {
                return iTimeSet;
            }
            set
            {
                iTimeSet = value;
            }
        }

        [XmlIgnore]
        public bool IsSet
        {
            get
            {
                if (bSet)
                {
                    // Reading the flag clears bSet after more than 1440 minutes. It needs dh
                    // assigned, which the parameterless constructor leaves null.
                    if (dh.CurrentTimeI - iTimeSet > (24 * 60))
                        bSet = false;
                }
                return bSet;
            }
            set
            {
                if (value)
                    iTimeSet = dh.CurrentTimeI;
                bSet = value;
            }
        }

        public DayFlag(DriverHours dh)
        {
            this.dh = dh;
        }

        public DayFlag()
        {
        }
    }
}
