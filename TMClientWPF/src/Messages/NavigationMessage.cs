/*
 * Names a target NavigationPage together with a free-text source string. Both are fixed at
 * construction and read-only afterwards.
 */
using TMClientWPF.Service;

namespace TMClientWPF.Messages
{
    public class NavigationMessage
    {
        public NavigationMessage(NavigationPage target, string source)
        {
            Target = target;
            Source = source;
        }

        public NavigationPage Target { get; }
        public string Source { get; }
    }
}
