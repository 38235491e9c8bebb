/*
 * Parameterless subclass that passes null for all seven base constructor dependencies.
 */
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels
{
  internal class LoginViewModelDT : LoginViewModel
  {
    public LoginViewModelDT() : base(null, null, null, null, null, null, null)
    {

    }
  }
}
