/*
 * Holds the register body as three lists; any list absent from the body is left null, not empty.
 */
namespace TMClientWPF.Models.Dto;

/// <summary>The body of register/GetWTDRegister.</summary>
public class KioskRegisterResponse
{
    public List<KioskRegisterEmployee>? Employees { get; set; }
    public List<KioskExpectedVisitor>? Visitors { get; set; }
    public List<KioskExpectedCompany>? Companies { get; set; }
}
