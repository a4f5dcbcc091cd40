/*
 * Finds which edge of the primary screen the taskbar is on, then works out where a popup should
 * start just off screen and where it slides to. The constructor picks the edge, and getXY turns it
 * into a start point, the Window property to animate and that property's end value.
 */
using System.Windows;


namespace norreria.View.Utils {
    public partial class TrayPos {
        public enum tpos {
            right,
            left,
            top,
            bottom
        }

        public tpos pos;

        int xLoc;
        int yLoc;
        DependencyProperty locationProperty;
        int finalLoc;

        /// <summary>
        /// The full screen size is compared with the work area below it, and the gap between the
        /// two is the taskbar.
        /// </summary>
        private int Width = (int)SystemParameters.PrimaryScreenWidth;
        private int Height = (int)SystemParameters.PrimaryScreenHeight;

        //Workarea size
        private int Width2 = (int)SystemParameters.WorkArea.Width;
        private int Height2 = (int)SystemParameters.WorkArea.Height;

        /// <summary>
        /// Where a popup of w x h starts (top, left) beside the taskbar, the property its slide-in
        /// animates and the value it ends at.
        /// </summary>
        public void getXY(int w, int h, out int top, out int left, out DependencyProperty prop, out int final) {
            switch (pos) {
                case tpos.top:
                    xLoc = Width2 - w; yLoc = -h;
                    locationProperty = Window.TopProperty; finalLoc = (int)SystemParameters.WorkArea.Top;
                    break;
                case tpos.left:
                    xLoc = -w; yLoc = Height2 - h;
                    locationProperty = Window.LeftProperty; finalLoc = (int)SystemParameters.WorkArea.Left;
                    break;
                case tpos.right:
                    xLoc = Width; yLoc = Height2 - h;
                    // The popup starts at the screen's right edge and stops flush against the work
                    // area's right edge, next to the taskbar.
                    locationProperty = Window.LeftProperty; finalLoc = Width2 - w;
                    break;
                // Bottom is the fallback. For a 1920x1080 screen, a 1040-high work area and a
                // 300x200 popup, it starts at left 1620 and top 1080, and Top slides to 840.
                default:
                    xLoc = Width2 - w; yLoc = Height;
                    locationProperty = Window.TopProperty; finalLoc = Height2 - h;
                    break;
            }
            top = yLoc;
            left = xLoc;
            prop = locationProperty;
            final = finalLoc;
        }

        /// <summary>
        /// If the work area starts below or to the right of zero, the taskbar is at the top or
        /// left; otherwise a narrower work area means the right edge, and anything else means the
        /// bottom.
        /// </summary>
        public TrayPos() {
            //TaskBar pos
            if (SystemParameters.WorkArea.Top > 0) pos = tpos.top;
            else if (SystemParameters.WorkArea.Left > 0) pos = tpos.left;
            else if (Width > Width2) pos = tpos.right;
            else pos = tpos.bottom;
        }
    }
}
