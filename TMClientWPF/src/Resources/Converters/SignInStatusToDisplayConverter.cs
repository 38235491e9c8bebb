using System.Globalization;
using System.Windows.Data;
using TMClientWPF.Models.Dto;
using TMClientWPF.ViewModels.Kiosk;

namespace TMClientWPF.Resources.Converters;

/// <summary>The words the employee detail screen shows for a register status.</summary>
public class SignInStatusToDisplayConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => KioskEmployeeDetailViewModel.FormatStatus(value as SignInStatus?);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}
