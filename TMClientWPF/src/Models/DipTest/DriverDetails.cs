namespace TMClientWPF.Models.DipTest
{
    /// <summary>
    /// Identity of the driver holding the card — the header block of the Dip Test output.
    /// </summary>
    public class DriverDetails
    {
        /// <param name="name">
        ///     Full name of the card holder
        /// </param>
        /// <param name="dateOfBirth">
        ///     Date of birth of the card holder
        /// </param>
        /// <param name="preferredLanguage">
        ///     Preferred language of the card holder
        /// </param>
        /// <param name="cardNumber">
        ///     Driver Card number
        /// </param>
        public DriverDetails(string name, string dateOfBirth, string preferredLanguage, string cardNumber)
        {
            // Values are stored unparsed, so the date of birth stays a string in the caller's
            // format. Every property has a public setter, so these can change after construction.
            Name               = name;
            DateOfBirth        = dateOfBirth;
            PreferredLanguage  = preferredLanguage;
            CardNumber         = cardNumber;
        }

        /// <summary>
        /// Full name of the card holder.
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// Date of birth of the card holder.
        /// </summary>
        public string DateOfBirth { get; set; }

        /// <summary>
        /// Preferred language of the card holder.
        /// </summary>
        public string PreferredLanguage { get; set; }

        /// <summary>
        /// Driver Card number.
        /// </summary>
        public string CardNumber { get; set; }
        
    }
}
