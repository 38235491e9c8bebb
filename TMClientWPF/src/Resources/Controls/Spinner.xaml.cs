/*
 * Code-behind for a spinner control that only loads its markup.
 */
using System.Windows.Controls;

namespace TMClientWPF.Resources.Controls;

public partial class Spinner : UserControl
{
    public Spinner()
    {
        InitializeComponent();
    }
}
