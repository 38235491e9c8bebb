namespace TMClientWPF.Messages;

/// <summary>Request for KioskManager to navigate the MainWindow to a target screen (dip test or file upload).</summary>
public class KioskNavigationMessage
{
    /// <summary>
    /// Neither argument is validated; Source can be any text, including empty.
    /// </summary>
    public KioskNavigationMessage(KioskScreen target, string source)
    {
        Target = target;
        Source = source;
    }

    public KioskScreen Target { get; }
    /// <summary>Human-readable description of what triggered the navigation (for logging).</summary>
    public string Source { get; }
}
