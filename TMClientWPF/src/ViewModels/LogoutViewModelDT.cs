/*
 * Parameterless subclass that passes null for all four base constructor dependencies.
 */
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels
{
  internal class LogoutViewModelDT : LogoutViewModel
  {
    public LogoutViewModelDT() : base(null, null, null, null)
    {
      
    }
  }
}
