/*
 * Shows the locally stored images in a bindable list, together with the count still waiting to
 * upload. Both are reloaded whenever the page is opened and after upload-all, which also announces
 * how many files went up.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.ViewModels
{
    /// <summary>
    /// The uploads manager: the downloaded files kept in the local database, each with its upload,
    /// retry and save buttons, and upload-all.
    /// </summary>
    public partial class DisplayImagesViewModel : BaseViewModel
    {
        private IDisplayImagesService _displayImagesService;
        private IPendingUploadService _pendingUploadService;

        public ObservableCollection<CardImageViewModel> Images { get; } = new();

        [ObservableProperty] private int _pendingCount;

        /// <summary>
        /// The services go to the base constructor; the fields are filled in Initialise, not here.
        /// </summary>
        public DisplayImagesViewModel(IAlertService alertService, INavigationService navigationService, ILoggingService logger,
            IDisplayImagesService displayImagesService, IPendingUploadService pendingUploadService)
            : base(alertService, navigationService, logger, displayImagesService, pendingUploadService)
        {
        }

        protected override void Initialise(IService[] services)
        {
            _displayImagesService = services.Get<IDisplayImagesService>();
            _pendingUploadService = services.Get<IPendingUploadService>();
            base.Initialise(services);
        }

        public override void OnNavigatedTo(string path) => Refresh();

        [RelayCommand]
        private void Refresh()
        {
            // The images are fetched on the calling thread, and only the collection rebuild and
            // the count run on the UI thread, because a bound collection must change there.
            var images = _displayImagesService.GetAllImages();
            OnUiThread(() =>
            {
                Images.Clear();
                foreach (var image in images) Images.Add(image);
                PendingCount = _pendingUploadService.GetTotalCount();
            });
        }

        [RelayCommand]
        private void UploadAllToTGM()
        {
            _logger.Log(LogLevel.Information, "User clicked Upload all in the uploads manager.");
            int uploaded = _displayImagesService.UploadAllToTGM();
            // Other listeners learn the upload count through the default messenger, even when it
            // is zero.
            WeakReferenceMessenger.Default.Send(new FilesUploadedToTGMMessage(uploaded));
            // Zero uploads are shown as info rather than success.
            ShowStatus(uploaded > 0 ? RtStatus.Success : RtStatus.Info, $"{uploaded} file(s) uploaded", 3000);
            Refresh();
        }
    }
}
