/*
 * A parameterless subclass that fills MemberViewModel with fixed sample values, empty lists and a
 * null last argument.
 */
using System;
using System.Collections.Generic;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels
{
    internal class MemberViewModelDT : MemberViewModel
    {
        /// <summary>
        /// The three dates are relative to construction time: eighteen years ago, yesterday and
        /// tomorrow.
        /// </summary>
        public MemberViewModelDT() : base("Forename", "Surname", DateTime.Now.AddYears(-18), DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), "Card Number", "Card Authority", "", 1, new List<string>(), new List<string>(), new List<SiteViewModel>(), new List<DepartmentViewModel>(), true, null)
        {
            EmployeeTypes = new List<string>();
            PreferredLanguages = new List<string>();
        }
    }
}
