/*
 * Builds a driver's employment map from a card image, stores it locally or on the server with an
 * optional agency, contract and site, and applies edited employment states to it.
 */
using TMClientWPF.Models;
using TMClientWPF.Models.Card;

namespace TMClientWPF.Service;

public interface IEmploymentMapService : IService
{
    EmploymentTypes? LastReadEmploymentType { get; }
    CardEmployMap CreateDriversEmploymentMap(TgCardImg drvCardImg, string driverName, DateTime driverDob);
    void SaveToLocalDb(CardEmployMap cardEmployMap);
    void SaveToServer(CardEmployMap cardEmployMap, int memCode, int? agency, int? contract, int? site);
    bool UpdateEmploymentMap(CardEmployMap cardEmployMap, SortedList<DateTime, EmploymentState> result);
}
