using System;

namespace VelvoVex.Tachomaster.DriversHours.Base
{
    public static class RegulationVersion
    {
        public static readonly DateTime RegChange = new DateTime(2007, 4, 11);

        /// <summary>
        /// Returns the number of the regulation that applies at the given date.
        /// </summary>
        public static int GetRegulationNo(DateTime dt)
        {
            // Midnight of RegChange already counts as 7; only earlier times give 6.
            if (dt < RegChange)
            {
                return 6;
            }

            return 7;
        }
    }
}
