/*
 * Info dot control whose code only loads its XAML layout.
 */
using System.Windows.Controls;

namespace TMClientWPF.Resources.Controls;

public partial class InfoDot : UserControl
{
    public InfoDot()
    {
        InitializeComponent();
    }
}
