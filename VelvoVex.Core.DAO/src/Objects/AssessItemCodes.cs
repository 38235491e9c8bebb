/*
 * Declares AssessItemCodes with four members, E, G, F and NA, valued 0 to 3 in that order.
 */
namespace VelvoVex.Core.DAO.Objects;

public enum AssessItemCodes
{
    E,
    G,
    F,
    NA
}
