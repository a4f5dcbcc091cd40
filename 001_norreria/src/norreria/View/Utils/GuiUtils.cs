using norreria.ViewModel.Windows.Actions;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace norreria.View.Utils {
    public partial class GuiUtils {

        public static Bitmap Blur(Bitmap image, int blurSize) {
            return Blur(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), blurSize);
        }

    }
}
