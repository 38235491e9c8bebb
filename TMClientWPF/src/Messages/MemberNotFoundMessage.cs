namespace TMClientWPF.Messages
{
    /// <summary>
    /// Fired when TGM can't find a driver between the importing driver's name and DOB.
    /// </summary>
    public class MemberNotFoundMessage
    {
        public string DriverSurname { get; }
        public string DriverForename { get; }
        public DateTime DriverDob { get; }

        /// <summary>
        /// Parameters are forename then surname, the reverse of the property order, so keep call
        /// sites in that order.
        /// </summary>
        public MemberNotFoundMessage(string driverForename, string driverSurname, DateTime driverDob)
        {
            DriverSurname = driverSurname;
            DriverForename = driverForename;
            DriverDob = driverDob;
        }
    }
}
