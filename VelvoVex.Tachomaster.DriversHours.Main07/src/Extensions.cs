using VelvoVex.Tachomaster.DriversHours.Base;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    public static class Extensions
    {

        /// <summary>
        /// Takes the culpable minutes offence and calculates the GFP codes
        /// </summary>
        /// <param name="m">Culpability</param>
        /// <param name="minsOver">How many minutes 'driven too much'</param>
        public static void CalculateGfpForDayDriveInfringe(this Message m, int minsOver)
        {
            // Bands are strict: 15 minutes over gives 0, 16 gives 1, 61 gives 2 and 121 gives 3.
            if (minsOver > 120)
                m.AddGfp("D", 3); 
            else if (minsOver > 60)
                m.AddGfp("D", 2);
            else if (minsOver > 15)
                m.AddGfp("D", 1);
            else
                m.AddGfp("D", 0);
        }

    }
}
