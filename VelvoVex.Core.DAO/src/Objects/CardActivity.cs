/*
 * Turns tachograph card activity change records into CardActivity objects, one per change, and
 * orders them by time. Either ParseAci2Act overload builds an item from an ActivityChangeInfo and
 * a day start, deriving the timestamp, crew state, card-inserted state, flags and a numeric
 * DriveStatus. CompareTo lets a list of these be sorted by T.
 */
using System;
using MySqlConnector;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Foundation.BaseException;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Gen1;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Core.DAO.Objects
{


    public class CardActivity : IComparable<CardActivity>
    {
        public long RecID { get; set; }
        public DateTime T { get; set; }
        public CardSlotNumberCode Slot { get; set; }
        public ECrew DrivingStatus { get; set; }
        public bool CardInserted { get; set; }
        public ActivityTypeCode Activity { get; set; }
        public byte Flags { get; set; }
        public TimeSpan Timespan { get; set; }
        public bool RealRecord { get; set; }
        public int Rrid { get; set; }

        public int Scope { get; set; }
        public int DriveStatus { get; set; }

        /// <summary>
        /// Maps the activity to a one-letter code; any enum value not listed throws.
        /// </summary>
        public string ActString =>
            Activity switch
            {
                ActivityTypeCode.driving    => "d",
                ActivityTypeCode.restRest   => "r",
                ActivityTypeCode.workWork   => "w",
                ActivityTypeCode.available  => "a",
                ActivityTypeCode.unknown    => "u",
                _ => throw new Exception("Unhandled enumerator: " + Activity.ToString())
            };

        /// <summary>
        /// New items start as real records with RecID and Flags at zero.
        /// </summary>
        public CardActivity()
        {
            RecID = 0;
            Flags = 0;
            RealRecord = true;
        }

        public override string ToString()
        {
            return string.Format("{0:000}-'{1}'-{2}-{3}", RecID, T.ToString(), Activity.ToString(), Timespan);
        }


        /////////////////////////////////////////////////////////////////////////

        public static CardActivity ParseAci2Act(ActivityChangeInfo aci, CardActivityDailyRecord dr)
        {
            // A null aci here is logged as ignorable and yields null, while the DateTime overload
            // throws instead; dr must be non-null with a valid record date.
            if (aci == null)
            {
                RTException.AddException("aci is null", EExceptLevel.Ignorable, Environment.StackTrace);
                return null;
            }
            return ParseAci2Act(aci, dr.ActivityRecordDate.Time.Value);
        }

        public static CardActivity ParseAci2Act(ActivityChangeInfo aci, DateTime dtStartOfDay)
        {
            if (aci == null)
            {
                throw new Exception("aci is null");
            }
            CardActivity item = new();
            // The time part of dtStartOfDay is dropped, so TimeMins 90 gives 01:30 on that date
            // whatever hour was passed.
            item.T = dtStartOfDay.Date + TimeSpan.FromMinutes(aci.TimeMins);
            item.Slot = aci.Slot;
            // Any raw value other than the one for duel is treated as single.
            item.DrivingStatus = aci.DrivingStatus == (uint) ECrew.duel ? ECrew.duel : ECrew.single;
            // A card status of 0 counts as inserted; any other value counts as removed.
            item.CardInserted = aci.CardStatus == (uint) 0;
            item.Activity = aci.Activity;

            // When the card is removed then the driver status is no longer valid.
            // So we give the record a flag (from the crew status) so we know what type of record it is,
            // and mark the driving status as unknown.
            if ( !item.CardInserted)
            {
                if (item.DrivingStatus == ECrew.duel)
                {
                    item.Flags = 1;
                }
                else
                {
                    item.Flags = 8;
                }
                item.DrivingStatus = ECrew.unknown;
            }


            // Gives 1 for duel, 0 for single and 2 for unknown, so a removed card always ends with
            // 2.
            switch (item.DrivingStatus)
            {
                case ECrew.duel:
                    item.DriveStatus = 1;
                    break;
                case ECrew.single:
                    item.DriveStatus = 0;
                    break;
                case ECrew.unknown:
                    item.DriveStatus = 2;
                    break;
            }

            return item;
        }

        /// <summary>
        /// Orders by T alone; a null other throws.
        /// </summary>
        public int CompareTo(CardActivity other)
        {
            return this.T.CompareTo(other.T);
        }
    }
}
