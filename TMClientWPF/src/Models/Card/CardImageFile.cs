namespace TMClientWPF.Models.Card
{
    /// <summary>
    /// One file of a card image: its name and its data.
    /// </summary>
	public sealed record CardImageFile(string FileName, byte[] FileData);
}
