/*
 * Checks membership and holds a message describing it.
 */
namespace TMClientWPF.Service;

public interface IMembershipService : IService
{
    string MembershipMsg { get; }
    bool CheckMembership();
}
