/*
 * Options panel for the wallpaper addin. Its buttons and checkbox forward to the
 * GeoWallpaperAddinImpl that the addin sets as this control's DataContext. The Flickr sign-in
 * takes two steps in order: Begin reveals the Complete button, and Complete hides it again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace MefWallpaperAddin
{
    /// <summary>
    /// Interaction logic for GeoWallpaperUserControl.xaml
    /// </summary> 
    public partial class GeoWallpaperUserControl : UserControl
    {
        public GeoWallpaperUserControl()
        {
            InitializeComponent();
            // Complete stays hidden until Begin is clicked, because CompleteUserAuth exchanges the
            // frob that BeginUserAuth stores.
            btnCompleteAuth.Visibility = Visibility.Hidden;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears the "Title" placeholder text from the XAML; nothing binds this block.
            tbTitle.Text = "";
        }

        #region Error Handlers

        /// <summary>
        /// Shows the message, moves focus to the offending control and returns false, so a check
        /// can end with return SetError(...).
        /// </summary>
        bool SetError(Control control, string msg)
        {
            MessageBox.Show(msg, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            control.Focus();
            return false;
        }

        #endregion

        /// <summary>
        /// Not referenced by any handler.
        /// </summary>
        object FindNearbyImages_Lock = new Object();

        private void btnUpdateTags_Click(object sender, RoutedEventArgs e)
        {
            btnUpdateTags.IsEnabled = false;
            // Invoke on the control's own dispatcher from a click handler runs the delegate
            // synchronously on the UI thread. The search and the wallpaper change finish before
            // the button is re-enabled.
            this.Dispatcher.Invoke((System.Action)delegate
            {
                ((GeoWallpaperAddinImpl)this.DataContext).FindNearbyImages();
                ((GeoWallpaperAddinImpl)this.DataContext).UpdateWallpaper();
                btnUpdateTags.IsEnabled = true;
            });
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            btnRefresh.IsEnabled = false;
            this.Dispatcher.Invoke((System.Action)delegate
            {
                ((GeoWallpaperAddinImpl)this.DataContext).UpdateWallpaper();
                btnRefresh.IsEnabled = true;
            });
        }

        /// <summary>
        /// Saves the interval and the checkbox state and rearms the timer. The checkbox click below
        /// does the same.
        /// </summary>
        private void btnUpdateInterval_Click(object sender, RoutedEventArgs e)
        {
            ((GeoWallpaperAddinImpl)this.DataContext).UpdateInterval();
        }

        private void btnBeginAuth_Click(object sender, RoutedEventArgs e)
        {
            ((GeoWallpaperAddinImpl)this.DataContext).BeginUserAuth();
            btnCompleteAuth.Visibility = Visibility.Visible;
        }

        private void btnCompleteAuth_Click(object sender, RoutedEventArgs e)
        {
            ((GeoWallpaperAddinImpl)this.DataContext).CompleteUserAuth();
            btnCompleteAuth.Visibility = Visibility.Hidden;
        }

        private void cbAutoUpdate_Click(object sender, RoutedEventArgs e)
        {
            ((GeoWallpaperAddinImpl)this.DataContext).UpdateInterval();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // LastPhoto stays null until UpdateWallpaper has shown a photo.
            System.Diagnostics.Process.Start(((GeoWallpaperAddinImpl)this.DataContext).LastPhoto.WebUrl);
        }
    }
}
