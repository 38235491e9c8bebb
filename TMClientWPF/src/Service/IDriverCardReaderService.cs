/*
 * Exposes the state of a driver card reader and the details of the inserted card, with calls to
 * initialise, poll and check the reader, read a card or a card file, run DIP tests and clear what
 * was read.
 */
using TMClientWPF.Models;
using TMClientWPF.Models.Card;

namespace TMClientWPF.Service;

public interface IDriverCardReaderService : IService
{
    bool CardInserted { get; }
    bool ReaderAttached { get; }
    string? ReaderName { get; }
    string? DriverName { get; }
    DateTime DriverDateOfBirth { get; }
    string? CardNumber { get; }
    string? CardValidFrom { get; }
    string? CardExpiry { get; }
    string? CardIssuer { get; }
    string? CardIssueDate { get; }
    uint CardIssuingMemberState { get; }
    TgCardImg? DriverCardImageData { get; }
    CardImageFile? FullCardImage { get; }
    void Initialise();
    void CheckReader();
    void ClearCardData();
    void ReadCard();
    void EnableProhibitedUploadPrompt();
    void ReadCardFromFile();
    void DoDIPTest();
    void DIPTestCard();
    void PollCardReader();
}
