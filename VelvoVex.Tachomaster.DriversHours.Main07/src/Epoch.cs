using VelvoVex.Core.DAO;
using VelvoVex.Tachomaster.DriversHours.Base;
using System;
using System.Xml.Serialization;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    /// <summary>
    /// Summary description for Epoch.
    /// </summary>
    public abstract class Epoch : EpochBase
    {

        //-------------------------------------------------------------------------
        //  When overridden in a derived class, resets the data structures
        //  to an initial state.
        //  Resets the data structure stored in the fields that are unique
        //  to derived class.
        //-------------------------------------------------------------------------
         protected abstract void resetExtras();


        //-------------------------------------------------------------------------
        //  When overridden in a derived class, procedes structure to contain new
        //  data.
        //-------------------------------------------------------------------------
        protected abstract void newEpochExtra();


        //-------------------------------------------------------------------------
        //  When overridden in a derived class, loghs drive, other, and rest
        //  activities based on information calculated in the base class.
        //-------------------------------------------------------------------------
        public abstract void activity(EDrive drive, int iMinutes, ECrew crew, DateTime dt);


        //-------------------------------------------------------------------------
        //  When overridden in a derived class, returns the excess drive
        //  and excess rest amounts.
        //-------------------------------------------------------------------------
        public abstract Int32 getExcessDrive();
        public abstract Int32 getExcessRest();


        //-------------------------------------------------------------------------
        //  A back reference to the DriverHours class which owns Epoch derived
        //  class instances. In main, back reference variables are named "main".
        //-------------------------------------------------------------------------
        [XmlIgnore]
        protected DriverHours main;


        //-------------------------------------------------------------------------
        //  Constructor.
        //-------------------------------------------------------------------------
        public Epoch(
            int iDrive,         //  DRIVE value to set base class field. 
            //  Always from main. via Epoch.new.
            int iRest,          //  REST value to set base class fields
            //  Always from main. via Epoch.new.
            int iOther,         //  OTHER value to set base class fields
            //  Always from main. via Epoch.new.
            DriverHours main,   //  DriverHours instance that owns this object.
            long activityExternal   //  undefined
            )
            :
            base(iDrive, iRest, iOther, activityExternal)
        {
            // main is marked XmlIgnore, so it is never serialized and must come from this
            // constructor; RePopulate does not restore it.
            this.main = main;
        }


        //-------------------------------------------------------------------------
        //  Converts data to class instance data
        //-------------------------------------------------------------------------
        internal virtual void RePopulate(DHXmlSerializer xml)
        {
            //  Appropriate for class="Ep3_Week"
        }


        //-------------------------------------------------------------------------
        //  Initialises epoch
        //-------------------------------------------------------------------------
        public void reset(
            int iDrive,             //  DRIVE amount for initialisation.
            //  Always zero via DriverHours.constructor.
            int iRest,              //  REST amount for initialisation.
            //  Always zero via DriverHours.constructor.
            int iOther,             //  OTHER amount for initialisation.
            //  Always zero via DriverHours.constructor.
            long activityExternal)  //  undefined
        {
            // Totals are set before resetExtras runs. EpochNo goes back to 0, unlike in newEpoch,
            // which counts up.
            Drive = iDrive;
            Rest = iRest;
            Other = iOther;
            ActivityExternal = activityExternal;
            resetExtras();
            EpochNo = 0;
        }


        //-------------------------------------------------------------------------
        //  Initialises epoch
        //-------------------------------------------------------------------------
        public void newEpoch(
            int iDrive,             //  DRIVE amount for initialisation.
            //  Previous value of Epoch.Drive fields, via DriverHours.CurrentEpochDailyStart.
            //  Initialises class field duration used to measure the current
            //  duration of DRIVE.
            int iRest,              //  REST amount for initialisation.
            //  Previous value of Epoch.Rest fields, via DriverHours.CurrentEpochDailyStart.
            //  Initialises class field duration used to measure the current
            //  duration of REST.
            int iOther,             //  OTHER amount for initialisation.
            //  Previous value of Epoch.Other fields, via DriverHours.CurrentEpochDailyStart.
            //  Initialises class field duration used to measure the current
            //  duration of ANY OTHER activity.
            long activityExternal)  //  undefined
        {
            // NewEpochPreExtra runs before the totals are overwritten, so a derived class can
            // still read the closing epoch's values. newEpochExtra runs after, once the new totals
            // are in place.
            NewEpochPreExtra();
            Drive = iDrive;
            Rest = iRest;
            Other = iOther;
            ActivityExternal = activityExternal;
            newEpochExtra();
            // EpochNo increments once per new epoch and returns to 0 only through reset.
            EpochNo++;
        }

        /// <summary>
        /// The default does nothing. Ep3_Week overrides it to keep the closing week's totals.
        /// </summary>
        protected virtual void NewEpochPreExtra()
        {
            //  Implement in derived class if needed.
        }
    }
}
