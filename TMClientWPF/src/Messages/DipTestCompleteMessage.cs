using TMClientWPF.Models.DipTest;

namespace TMClientWPF.Messages;

/// <summary>
/// Fired when the dip test completes and results are available for display.
/// </summary>
public class DipTestCompleteMessage
{
    /// <summary>
    /// Result is stored unchecked, so null is accepted.
    /// </summary>
    public DipTestCompleteMessage(DipTestResult result)
    {
        Result = result;
    }

    public DipTestResult Result { get; }
}
