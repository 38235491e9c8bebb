/*
 * A data-transfer record pairing an integer RecId with a name that defaults to empty.
 */
namespace TMClientWPF.Models.Dto;

public class CustomerContract
{
    public int RecId { get; set; }
    public string Name { get; set; } = string.Empty;
}
