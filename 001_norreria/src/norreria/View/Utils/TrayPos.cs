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

        private int Width = (int)SystemParameters.PrimaryScreenWidth;
        private int Height = (int)SystemParameters.PrimaryScreenHeight;

        //Workarea size
        private int Width2 = (int)SystemParameters.WorkArea.Width;
        private int Height2 = (int)SystemParameters.WorkArea.Height;

        public TrayPos() {
            //TaskBar pos
            if (SystemParameters.WorkArea.Top > 0) pos = tpos.top;
            else if (SystemParameters.WorkArea.Left > 0) pos = tpos.left;
            else if (Width > Width2) pos = tpos.right;
            else pos = tpos.bottom;
        }
    }
}
