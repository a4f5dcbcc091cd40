using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System;

namespace norreria.View.Utils {
    public partial class GuiUtils {

        /// <summary>
        /// Puts uc over the covered element in host and slides it in from the right; returns the
        /// margin it came from, which SlideOut takes back.
        /// </summary>
        public static Thickness SlideIn(Panel host, FrameworkElement covered, UserControl uc, int milliseconds, EventHandler completed) {
            var outside = new Thickness(host.ActualWidth, 0, -host.ActualWidth, 0);
            uc.Margin = outside;
            host.Children.Add(uc);
            covered.Tag = uc;
            covered.Visibility = Visibility.Hidden;
            var animation = new ThicknessAnimation(new Thickness(0), TimeSpan.FromMilliseconds(milliseconds));
            animation.Completed += completed;
            uc.BeginAnimation(FrameworkElement.MarginProperty, animation);
            return outside;
        }

        /// <summary>
        /// Slides the view that covers the element out to the margin it came from.
        /// </summary>
        public static void SlideOut(FrameworkElement covered, Thickness outside, int milliseconds, EventHandler completed) {
            var uc = covered.Tag as UserControl;
            if (uc == null) {
                return;
            }
            covered.Visibility = Visibility.Visible;
            var animation = new ThicknessAnimation(outside, TimeSpan.FromMilliseconds(milliseconds));
            animation.Completed += completed;
            uc.BeginAnimation(FrameworkElement.MarginProperty, animation);
        }

        public static Bitmap Blur(Bitmap image, int blurSize) {
            return Blur(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), blurSize);
        }

        /// <summary>
        /// A box blur of the rectangle: each pixel becomes the average of the blurSize square around it.
        /// </summary>
        public static Bitmap Blur(Bitmap image, System.Drawing.Rectangle rectangle, int blurSize) {
            var blurred = new Bitmap(image);
            for (int x = rectangle.Left; x < rectangle.Right; x++) {
                for (int y = rectangle.Top; y < rectangle.Bottom; y++) {
                    int a = 0, r = 0, g = 0, b = 0, count = 0;
                    for (int i = x - blurSize; i <= x + blurSize; i++) {
                        for (int j = y - blurSize; j <= y + blurSize; j++) {
                            if (i < rectangle.Left || i >= rectangle.Right || j < rectangle.Top || j >= rectangle.Bottom) continue;
                            var pixel = image.GetPixel(i, j);
                            a += pixel.A; r += pixel.R; g += pixel.G; b += pixel.B;
                            count++;
                        }
                    }
                    blurred.SetPixel(x, y, System.Drawing.Color.FromArgb(a / count, r / count, g / count, b / count));
                }
            }
            return blurred;
        }

    }
}
