/*
 * Signs visitors in and out, and lists the booked-in visitors matched against the register's
 * expected visitors.
 */
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

public interface IKioskVisitorService : IService
{
    Task SignInAsync(KioskExpectedVisitor? visitor);
    Task<List<KioskVisitorSignIn>> GetBookedInVisitorsAsync(IReadOnlyCollection<KioskExpectedVisitor> registerVisitors);
    Task SignOutAsync(KioskVisitorSignIn? visitor, IReadOnlyCollection<KioskExpectedVisitor>? registerVisitors);
}
