/*
 * A view model with no members of its own that only forwards the alert, navigation and logging
 * services to BaseViewModel.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels
{
    public class NotesViewModel : BaseViewModel
    {
        public NotesViewModel(IAlertService alertService, INavigationService navigationService, ILoggingService logger) :
            base(alertService, navigationService, logger)
        {

        }
    }
}
