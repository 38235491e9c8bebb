/*
 * Exposes the company logo image and applies the branding asynchronously.
 */
using System.Windows.Media;

namespace TMClientWPF.Service;

public interface IBrandingService : IService
{
    ImageSource? CompanyLogo { get; }
    Task ApplyBrandingAsync();
}
