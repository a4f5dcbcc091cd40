using System.Windows.Controls;

namespace norreria.View.Elements
{
    /// <summary>
    /// The progress of a filter's update, from 0 to 100.
    /// </summary>
    public class CircularProgressBar : ProgressBar
    {
    }
}
