/*
 * Carries a file count; the parameterless constructor leaves FileCount at its default of 0.
 */
namespace TMClientWPF.Messages;

public class FilesUploadedToTGMMessage
{
    public FilesUploadedToTGMMessage()
    {
    }

    public FilesUploadedToTGMMessage(int fileCount)
    {
        FileCount = fileCount;
    }

    public int FileCount { get; }
}
