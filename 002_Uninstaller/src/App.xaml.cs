using System.Windows;

namespace Uninstaller
{
    /// <summary>
    /// The uninstaller's start: opens MainWindow; each window opens the next and closes itself.
    /// </summary>
    public partial class App : Application
    {
    }
}
