namespace norreria.View.Windows
{
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Navigation;

    using norreria.Logic;

    using V;

    /// <summary>
    /// Interaction logic for WinPurchase.xaml
    /// </summary>
    public partial class WinPurchase : IPriceListener
    {
        #region Конструкторы

        /// <summary>
        /// Initializes a new instance of the <see cref="WinPurchase"/> class.
        /// </summary>
        public WinPurchase()
        {
            this.InitializeComponent();

            this.hyperLinkSendFeedback.RequestNavigate += this.HandleRequestNavigate;
        }

        #endregion

        #region Методы

        /// <summary>
        /// The show purchase window.
        /// </summary>
        /// <param name="parent">
        /// The parent.
        /// </param>
        public static void ShowPurchaseWindow(Window parent)
        {
            var frmPurchase = new WinPurchase { Owner = parent, WindowStartupLocation = WindowStartupLocation.CenterOwner };

            frmPurchase.ShowDialog();
        }

        /// <summary>
        /// The handle request navigate.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void HandleRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            WinFeedback.ShowFeedbackWindow(Application.Current.MainWindow);
        }

        /// <summary>
        ///  Показ цен.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void winPurchaseLoaded(object sender, RoutedEventArgs e)
        {
            this.getPrices();
        }

        /// <summary>
        /// The get prices.
        /// </summary>
        private void getPrices()
        {
            BuynowPayproPriceParser.startTasksGettingPriceOneYear(this);
            BuynowPayproPriceParser.startTasksGettingPriceLifeTime(this);
        }

        /// <summary>
        /// The price received one year.
        /// </summary>
        /// <param name="priceTxt">
        /// The price txt.
        /// </param>
        public void PriceReceivedOneYear(string priceTxt)
        {
            Application.Current.Dispatcher.Invoke(
                () =>
                    {
                        var src = PresentationSource.FromVisual(this);
                        if (src != null && !src.IsDisposed)
                        {
                            this.textBlockPurchaseTextYear.Text = priceTxt;
                        }
                    });
        }

        /// <summary>
        /// The price not received one year.
        /// </summary>
        /// <param name="reason">
        /// The reason.
        /// </param>
        public void PriceNotReceivedOneYear(string reason)
        {
        }

        /// <summary>
        /// The price received life time.
        /// </summary>
        /// <param name="priceTxt">
        /// The price txt.
        /// </param>
        public void PriceReceivedLifeTime(string priceTxt)
        {
            Application.Current.Dispatcher.Invoke(
                () =>
                    {
                        var src = PresentationSource.FromVisual(this);
                        if (src != null && !src.IsDisposed)
                        {
                            this.textBlockPurchaseTextLifetime.Text = priceTxt;
                        }
                    });
        }

        /// <summary>
        /// The price not received life time.
        /// </summary>
        /// <param name="reason">
        /// The reason.
        /// </param>
        public void PriceNotReceivedLifeTime(string reason)
        {
        }

        /// <summary>
        /// The buy_ now_ one year click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void buttonBuyNowOneYearClick(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(BuynowPayproPriceParser.getUrlPriceOneYear()) { UseShellExecute = true });
        }

        /// <summary>
        /// The buy_ now_ lifetime click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void buttonBuyNowLifetimeClick(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(BuynowPayproPriceParser.getUrlPriceLifeTime()) { UseShellExecute = true });
        }

        #endregion
    }
}
