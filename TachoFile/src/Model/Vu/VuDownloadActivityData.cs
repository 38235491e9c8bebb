/*
 * Records when a download happened, with which card and which company or workshop.
 */
namespace TachoFile.Model.Vu;

public sealed record VuDownloadActivityData(
    DateTime? DownloadingTime,
    FullCardNumber Card,
    string CompanyOrWorkshopName);
