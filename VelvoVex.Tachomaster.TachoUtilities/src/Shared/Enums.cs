namespace VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared
{
    /// <summary>
    /// Driver activity. Values 0-3 are the card's 2-bit activity code; NoActivity marks a period
    /// without a card whose activity is unknown. Several names stand for one value.
    /// </summary>
    public enum ActivityTypeCode
    {
        BreakOrRest = 0,
        Rest = BreakOrRest,
        restRest = BreakOrRest,
        Availability = 1,
        Available = Availability,
        available = Availability,
        Work = 2,
        workWork = Work,
        Driving = 3,
        DailyDriving = Driving,
        Drive = Driving,
        driving = Driving,
        // The client's drive-time count (DriverCardReaderService.GetDriveMinutesForDay).
        WorkTime = Driving,
        NoActivity = 4,
        NotStarted = NoActivity,
        Incorrect = NoActivity,
        unknown = NoActivity,
        /// <summary>
        /// Time with no record at all.
        /// </summary>
        Other = 5,
    }

    /// <summary>
    /// Card slot of an activity. 0xFF is no slot: the card was not inserted.
    /// </summary>
    public enum CardSlotNumberCode : byte
    {
        Driver = 0,
        DRIVER = Driver,
        Slot0 = Driver,
        CoDriver = 1,
        Codriver = CoDriver,
        CO_DRIVER = CoDriver,
        Slot1 = CoDriver,
        NotSet = 0xFF,
        None = NotSet,
        NotApplicable = NotSet,
    }

    /// <summary>
    /// Crew of an activity. Two (also Double) stands for a change made while no card was
    /// inserted, where the crew bit tells whether the activity is known.
    /// </summary>
    public enum EDrivingCrew
    {
        Single = 0,
        Team = 1,
        Two = 2,
        Double = Two,
        Unknown = 3,
    }

    /// <summary>
    /// Equipment type of a card (Annex 1B EquipmentType).
    /// </summary>
    public enum EquipmentTypeCode : byte
    {
        Driver = 1,
    }

    /// <summary>
    /// Annex 1B NationNumeric; callers cast the stored byte.
    /// </summary>
    public enum NationNumericCode : byte
    {
    }

    /// <summary>
    /// Annex 1B CalibrationPurpose. The names are the stored text of the DAO's ECalibrationPurpose.
    /// </summary>
    public enum CalibrationPurposeCode : byte
    {
        Reserved = 0x00,
        Activation = 0x01,
        FirstInstallation = 0x02,
        Installation = 0x03,
        PeriodicInspection = 0x04,
        EntryOfVrnByCompany = 0x05,
        TimeAdjustmentWithoutCalibration = 0x06,
        RFU = 0x07,
        VRNEntryByCompany = 0x08,
    }

    /// <summary>
    /// Annex 1B SpecificConditionType.
    /// </summary>
    public enum SpecificConditionType : byte
    {
        FerryTrainCrossing = 0x03,
    }
}
