/*
 * Pairs a site's display text with an optional site number; the design-time subclass passes null
 * for both.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TMClientWPF.ViewModels;
public class SiteViewModel
{
    public SiteViewModel(string name, int? siteNo)
    {
        Description = name;
        Id = siteNo;
    }

    public string? Description { get; set; }
    public int? Id { get; set; }
}
internal class SiteViewModelDT() : SiteViewModel(null!, null)
{

}
