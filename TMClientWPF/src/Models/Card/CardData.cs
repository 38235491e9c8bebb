using System.Collections.Generic;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace TMClientWPF.Models.Card
{
    /// <summary>
    /// Lightweight wrapper that holds activity and condition data from a driver card image.
    /// </summary>
    internal class CardData    {
        /// <summary>
        /// Both references are kept as passed without null checks, and the list is shared with the
        /// caller.
        /// </summary>
        public CardData(CardDriverActivity activities, List<SpecificConditionRecord> conditions)
        {
            Activities = activities;
            Conditions = conditions;
        }

        /// <summary>
        /// Driver card activity data containing daily record activity data.
        /// </summary>
        public CardDriverActivity Activities { get; }

        /// <summary>
        /// Collection of condition records (e.g., out of scope, ferry/train usage).
        /// </summary>
        public List<SpecificConditionRecord> Conditions { get; }
    }
}
