/*
 * Passes the stream image's rendered size to the StreamViewModel binding context, asks it to close
 * on the back key, and broadcasts a landscape block when the page disappears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Evvatra.ViewModels;

namespace Evvatra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StreamView : ContentPage
    {
        public StreamView()
        {
            InitializeComponent();

            // Unsubscribing before subscribing keeps the handler attached only once.
            streamImage.SizeChanged -= CameraImage_SizeChanged;
            streamImage.SizeChanged += CameraImage_SizeChanged;
        }

        /// <summary>
        /// BindingContext must already be a StreamViewModel, or the null cast throws; sizes
        /// truncate, so 359.7 becomes 359.
        /// </summary>
        private void CameraImage_SizeChanged(object sender, EventArgs e)
        {
            (BindingContext as StreamViewModel).ActualCameraWidth = (int)streamImage.Width;
            (BindingContext as StreamViewModel).ActualCameraHeight = (int)streamImage.Height;
        }

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as StreamViewModel).CloseOnBackKey();
            return base.OnBackButtonPressed();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // send a message here to lock this page from going landscape
            MessagingCenter.Send(this, "PreventLandscape");
        }
    }
}
