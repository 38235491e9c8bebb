/*
 * Raises PropertyChanged for the given property name. With no handler attached the event is null,
 * and the null-conditional call then does nothing.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// The change notification half of RdStateKeyedText.
    /// </summary>
    public partial class RdStateKeyedText
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
