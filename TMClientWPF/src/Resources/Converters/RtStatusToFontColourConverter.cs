/*
 * Maps a status value to a text colour for data binding; only one-way conversion is supported.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Resources.Converters;

/// <summary>The colour shown for a status.</summary>
public class RtStatusToFontColourConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any value that is not an RtStatus, including null, and any status not listed here give
        // gray.
        return value is RtStatus status ? status switch
        {
            RtStatus.Info => Color.FromRgb(96, 148, 237),
            RtStatus.Success => Color.FromRgb(35, 176, 62),
            RtStatus.Warning => Color.FromRgb(235, 184, 83),
            RtStatus.Error => Color.FromRgb(220, 53, 69),
            RtStatus.Critical => Color.FromRgb(150, 20, 30),
            _ => Colors.Gray,
        } : Colors.Gray;
    }

    /// <summary>
    /// Returning Binding.DoNothing leaves the source untouched when a two-way binding pushes a
    /// value back.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}
