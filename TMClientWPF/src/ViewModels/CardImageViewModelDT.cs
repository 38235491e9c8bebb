using Microsoft.Extensions.DependencyInjection;

namespace TMClientWPF.ViewModels
{
    /// <summary>
    /// Design-time sample row for the XAML previewer. It never runs
    /// in the live app.
    /// </summary>
    internal class CardImageViewModelDT : CardImageViewModel
    {
        /// <summary>
        /// Design-time only — nothing constructs <see cref="CardImageViewModelDT"/>
        /// in the live app, so none of the injected services are real.
        /// </summary>
        public CardImageViewModelDT(string fileName, bool isSelected, bool uploadedToTGM)
            : base(null!, null!, null!, null!,
                   0, "CardReg", "FileFormat", uploadedToTGM, "DriverName", fileName, DateTime.MinValue)
        {
            // The base constructor always clears IsSelected, so the sample selection is applied
            // afterwards. Services are null, so commands here would fail.
            IsSelected = isSelected;
            UploadedToTGM = uploadedToTGM;
        }
    }
}
