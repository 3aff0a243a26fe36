/*
 * Shows one ad for the position in PosId: when the window loads it asks EvritraAdsHelper for a
 * single ad, places it in adsBox, and closes the window when nothing comes back, the lookup
 * throws, or the shown ad raises AdsClosed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Torlavex.MelreLor.Models;
using Torlavex.ZendeRix;

namespace Calculator.Ads
{
    /// <summary>
    /// EvritraAdsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EvritraAdsWindow : Window
    {
        #region 字段

        private AdsUserControlBase adsContainer;

        #endregion 字段

        #region 属性

        /// <summary>
        /// Read only in LoadAds, so it has to be set before the window loads.
        /// </summary>
        public String PosId
        {
            get;
            set;
        }

        #endregion 属性

        #region 构造方法

        public EvritraAdsWindow()
        {
            InitializeComponent();
        }

        #endregion 构造方法

        private void Window_Loaded(Object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(LoadAds);
        }

        private void LoadAds()
        {
            try
            {
                var adsArray = EvritraAdsHelper.GetAds(PosId, 1);
                // An empty result closes the window right away, so it never stays open with
                // nothing in it.
                if (adsArray.Count() < 1)
                {
                    Close();
                    return;
                }
                // Only the first entry is shown, even if more come back.
                var eligible = adsArray[0];
                adsContainer = CreateAdsUserControl(eligible);
                adsBox.Child = adsContainer;
            }
            catch
            {
                Close();
            }
        }

        private AdsUserControlBase CreateAdsUserControl(EvritraAdsData adsData)
        {
            // Width is copied from the window at this moment, so a later resize of the window is
            // not passed on.
            var container = new AdsUserControl()
            {
                AdsData = adsData,
                Width = Width,
                ExposureSeconds = 15
            };
            container.AdsClosed += (ss, ee) =>
            {
                // The control is taken out of adsBox before the window closes.
                adsBox.Child = null;
                Close();
            };
            return container;
        }
    }
}
