/*
 * Choices for which DigiVu files a list shows: new, uploaded, or all.
 */
namespace TMClientWPF.Enums;

public enum DigiVuFileFilter { New, Uploaded, All }
