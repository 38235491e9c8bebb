using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TMClientWPF.Resources.Converters;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Resources.Controls;

public partial class StatusDot : UserControl
{
    public StatusDot()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// The callback runs only when the value changes, so Dot keeps its initial fill until Status
    /// first moves away from New.
    /// </summary>
    public static DependencyProperty StatusProperty =
        DependencyProperty.Register("Status", typeof(RtStatus), typeof(StatusDot), new PropertyMetadata(RtStatus.New, new PropertyChangedCallback(HandleStatusPropertyChanged)));
    
    public RtStatus Status
    {
        get => (RtStatus)GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    private static void HandleStatusPropertyChanged(DependencyObject bindable, DependencyPropertyChangedEventArgs e)
    {
        StatusDot? yoSelf = bindable as StatusDot;
        if (yoSelf != null)
        {
            // The explicit cast throws if the converter returns anything other than a Color.
            RtStatusToFontColourConverter ssConv = new RtStatusToFontColourConverter();

            // Need to typecast the value returned from the converter to be of type 'Colour' (can't use 'as' on a type that derives from a struct).
            var colour = (Color) ssConv.Convert(yoSelf.Status, typeof(Color), null, null);
                
            // A new brush is assigned on each change rather than changing the existing one.
            yoSelf.Dot.Fill = new SolidColorBrush(colour);
        }
    }
}
