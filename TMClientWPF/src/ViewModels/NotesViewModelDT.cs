/*
 * A parameterless NotesViewModel that passes null for all three services.
 */
namespace TMClientWPF.ViewModels
{
    internal class NotesViewModelDT : NotesViewModel
    {
        public NotesViewModelDT() : base(null, null, null) { }
    }
}
