using System.Windows.Controls;

namespace norreria.SpinnerOld.Controls
{
    /// <summary>
    /// Shows that something is under way: a progress bar that runs without end.
    /// </summary>
    public class LoadingPanel : ProgressBar
    {
        public LoadingPanel()
        {
            IsIndeterminate = true;
        }
    }
}
