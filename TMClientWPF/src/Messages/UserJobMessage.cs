/*
 * Describes a user job by its Guid and name, with a flag for whether it is running. All three
 * values are read-only once the message is constructed.
 */
using System;

namespace TMClientWPF.Messages
{
    public class UserJobMessage
    {
        public UserJobMessage(Guid jobId, string name, bool running)
        {
            JobId = jobId;
            Name = name;
            Running = running;
        }

        public Guid JobId { get; }
        public string Name { get; }
        public bool Running { get; }
    }
}
