using System;

namespace TMClientWPF.Models.DipTest
{
    /// <summary>One infringement reported in the Dip Test output.</summary>
    public class DipTestInfringement
    {
        /// <param name="timeOfInfringement">When the infringement happened.</param>
        /// <param name="gfp">Gross-failure-percentage.</param>
        /// <param name="description">Description of the infringement.</param>
        /// <param name="name">Name of infringement.</param>
        public DipTestInfringement(DateTime timeOfInfringement, string gfp, string description, string name)
        {
            // Values are stored as given with no null or format checks, and the object cannot
            // change afterwards.
            TimeOfInfringement = timeOfInfringement;
            GFP                = gfp;
            Description        = description;
            Name               = name;
        }

        /// <summary>When the infringement happened.</summary>
        public DateTime TimeOfInfringement { get; }

        /// <summary>Gross-failure-percentage.</summary>
        public string GFP { get; }

        /// <summary>Description of the infringement.</summary>
        public string Description { get; }

        /// <summary>Name of infringement.</summary>
        public string Name { get; }
    }
}
