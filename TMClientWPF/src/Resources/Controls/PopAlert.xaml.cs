/*
 * Code-behind for an alert user control. It exposes its status, message text and dismiss command
 * as dependency properties, so they can be set by binding or style. The control holds no other
 * state or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Resources.Controls;

public partial class PopAlert : UserControl
{
    public PopAlert()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Reads as Success until a status is set.
    /// </summary>
    public static readonly DependencyProperty StatusProperty =
        DependencyProperty.Register(nameof(Status), typeof(RtStatus), typeof(PopAlert),
            new PropertyMetadata(RtStatus.Success));

    public RtStatus Status
    {
        get => (RtStatus)GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    /// <summary>
    /// Empty by default rather than null.
    /// </summary>
    public static readonly DependencyProperty MessageProperty =
        DependencyProperty.Register(nameof(Message), typeof(string), typeof(PopAlert),
            new PropertyMetadata(string.Empty));

    public string Message
    {
        get => (string)GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    /// <summary>
    /// Null by default, so no dismiss action exists until a command is supplied.
    /// </summary>
    public static readonly DependencyProperty DismissCommandProperty =
        DependencyProperty.Register(nameof(DismissCommand), typeof(ICommand), typeof(PopAlert), new PropertyMetadata(null));

    public ICommand DismissCommand
    {
        get => (ICommand)GetValue(DismissCommandProperty);
        set => SetValue(DismissCommandProperty, value);
    }
}
