using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.ViewModels
{
    /// <summary>
    /// The VU file page: files picked in the open-file dialog or dropped on the page are read and
    /// uploaded by the VU reader service, whose status messages are shown as alerts.
    /// </summary>
    public partial class VUReaderViewModel : BaseViewModel
    {
        private IVUReaderService _vuReaderService;

        /// <summary>True while files are dragged over the drop panel.</summary>
        [ObservableProperty] private bool _isDragOver;

        public VUReaderViewModel(IAlertService alertService, INavigationService navigationService, ILoggingService logger, IVUReaderService vuReaderService)
            : base(alertService, navigationService, logger, vuReaderService)
        {
        }

        protected override void Initialise(IService[] services)
        {
            _vuReaderService = services.Get<IVUReaderService>();
            WeakReferenceMessenger.Default.Register<VuReaderServiceStatusMessage>(this, (_, m) => ShowStatus(ToRtStatus(m.Status), m.Message, 3000));
            base.Initialise(services);
        }

        [RelayCommand]
        private void ReadVU()
        {
            _logger.Log(LogLevel.Information, "User clicked Read VU file.");
            _vuReaderService.ReadVu();
        }

        public void ReadDroppedFiles(string[] files)
        {
            _logger.Log(LogLevel.Information, $"User dropped {files.Length} file(s) on the VU reader.");
            _vuReaderService.ReadVuFiles(files);
        }

        private static RtStatus ToRtStatus(VuReaderServiceStatus status) => status switch
        {
            VuReaderServiceStatus.Success => RtStatus.Success,
            VuReaderServiceStatus.Warning => RtStatus.Warning,
            VuReaderServiceStatus.Error => RtStatus.Error,
            _ => RtStatus.Info,
        };
    }
}
