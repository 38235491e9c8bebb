/*
 * Carries one EmploymentMapFinishedState value, set once at construction and read-only afterwards.
 */
namespace TMClientWPF.Messages;

public class EmploymentMapFinishedMessage
{
    public EmploymentMapFinishedMessage(EmploymentMapFinishedState state)
    {
        State = state;
    }

    public EmploymentMapFinishedState State { get; }
}
