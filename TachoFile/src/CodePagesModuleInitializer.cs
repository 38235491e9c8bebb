using System.Runtime.CompilerServices;
using System.Text;

namespace TachoFile;

/// <summary>
/// Registers the <see cref="CodePagesEncodingProvider"/> at module load, so the ISO 8859-x
/// tacho string code pages resolve on .NET Core.
/// </summary>
internal static class CodePagesModuleInitializer
{
    /// <summary>
    /// Runs when the assembly loads, before any of its code, so every later encoding lookup already
    /// sees the code-pages provider.
    /// </summary>
    [ModuleInitializer]
    internal static void Initialize() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
}
