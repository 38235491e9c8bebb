/*
 * Code-behind for a control that holds a list of day chart view models and a date column width,
 * both as dependency properties. It sets itself as its own DataContext, so its markup binds
 * directly to Days and DateWidth.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Resources.Controls;

/// <summary>
/// Interaction logic for TMActivityDaysCollection.xaml
/// </summary>
public partial class TMActivityDaysCollection : UserControl
{
    public TMActivityDaysCollection()
    {
        // Set before InitializeComponent so that bindings in the markup find Days and DateWidth on
        // this control; this also replaces any DataContext that would be inherited from a parent.
        this.DataContext = this;
        
        this.InitializeComponent();
    }
    
    public static DependencyProperty DaysProperty =
        DependencyProperty.Register("Days", typeof(List<TmActivityChartItemViewModel>), typeof(TMActivityDaysCollection), new PropertyMetadata(new List<TmActivityChartItemViewModel>(), new PropertyChangedCallback(HandleDaysPropertyChanged)));

    /// <summary>
    /// Defaults to 20, the same default that TMActivityDayChart uses for its date column.
    /// </summary>
    public static DependencyProperty DateWidthProperty =
        DependencyProperty.Register("DateWidth", typeof(double), typeof(TMActivityDaysCollection), new PropertyMetadata(20.0, new PropertyChangedCallback(HandleDateWidthPropertyChanged)));
    
    public List<TmActivityChartItemViewModel> Days
    {
        get => (List<TmActivityChartItemViewModel>)GetValue(DaysProperty);
        set => SetValue(DaysProperty, value);
    }

    public double DateWidth
    {
        get => (double)GetValue(DateWidthProperty);
        set => SetValue(DateWidthProperty, value);
    }

    static void HandleDaysPropertyChanged(DependencyObject bindable, DependencyPropertyChangedEventArgs e)
    {
    }

    static void HandleDateWidthPropertyChanged(DependencyObject bindable, DependencyPropertyChangedEventArgs e)
    {
    }
}
