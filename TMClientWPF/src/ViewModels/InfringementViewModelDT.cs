/*
 * Empty subclass that adds nothing to InfringementViewModel and inherits all of its members.
 */
namespace TMClientWPF.ViewModels
{
  internal class InfringementViewModelDT : InfringementViewModel
  {
  }
}
