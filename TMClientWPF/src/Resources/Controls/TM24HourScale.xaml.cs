using System.Windows.Controls;

namespace TMClientWPF.Resources.Controls;

/// <summary>
/// Interaction logic for TM24HourScale.xaml
/// </summary>
public partial class TM24HourScale : UserControl
{
    /// <summary>
    /// Only loads the markup; the scale exposes no properties of its own.
    /// </summary>
    public TM24HourScale()
    {
        InitializeComponent();
    }
}
