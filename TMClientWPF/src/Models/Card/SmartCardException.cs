namespace TMClientWPF.Models.Card
{
    /// <summary>
    /// Represents errors that occur during smart card operations.
    /// </summary>
    public class SmartCardException : Exception
    {
        public SmartCardException(string s) : base(s)
        {
        }

        /// <summary>
        /// Message is the caller's text, a space, then the mapped SCARD description; HResult keeps
        /// the raw code.
        /// </summary>
        public SmartCardException(string error, int e) : base(error + " " + SmartCardError.GetErrorMessage(e))
        {
            this.HResult = e;
        }

        public SmartCardException() : base()
        {
        }
    }
}
