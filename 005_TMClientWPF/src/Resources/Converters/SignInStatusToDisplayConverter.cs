using System.Globalization;
using System.Windows.Data;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Resources.Converters;

/// <summary>The words shown for a register status; anything else shows as "Unknown".</summary>
public class SignInStatusToDisplayConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
    {
        SignInStatus.WorkingInOffice => "Working in office",
        SignInStatus.WorkingOutOfOffice => "Working out of office",
        SignInStatus.OnBreakInOffice => "On break (in office)",
        SignInStatus.OnBreakOutOfOffice => "On break (out of office)",
        SignInStatus.NotWorking or SignInStatus.AnnualLeave or SignInStatus.Sick => "Not working",
        _ => "Unknown",
    };

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}
