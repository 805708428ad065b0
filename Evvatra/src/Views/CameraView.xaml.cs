/*
 * Shows a full-screen camera page and passes the image's rendered size to its CameraViewModel
 * binding context. On appearing, it starts a scan after one second when an ICallbackService is
 * registered, and it requests landscape when settings allow. It cancels landscape on disappearing,
 * and the view model handles the back key first.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evvatra.Interfaces;
using Evvatra.Models;
using Evvatra.ViewModels;

namespace Evvatra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraView : ContentPage
    {
        public CameraView()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Removing before adding keeps exactly one subscription.
            cameraImage.SizeChanged -= CameraImage_SizeChanged;
            cameraImage.SizeChanged += CameraImage_SizeChanged;
        }

        /// <summary>
        /// Fractional sizes are truncated to int, so 320.7 becomes 320.
        /// </summary>
        private void CameraImage_SizeChanged(object sender, EventArgs e)
        {
            (this.BindingContext as CameraViewModel).ActualCameraWidth = (int)cameraImage.Width;
            (this.BindingContext as CameraViewModel).ActualCameraHeight = (int)cameraImage.Height;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (XLabs.Ioc.Resolver.IsRegistered<ICallbackService>())
            {
                Device.StartTimer(TimeSpan.FromSeconds(1), () => {                
                    (this.BindingContext as CameraViewModel).StartScanCommand.Execute(this);
                    // Returning false stops the timer, so the scan starts only once.
                    return false;
                });
            }

            var settings = XLabs.Ioc.Resolver.Resolve<ISettings>();
            if (settings.UseLandscape)
            {
                // The new StreamView is just the sender, which subscribers can filter on.
                MessagingCenter.Send(new StreamView(), "SetLandscape");
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Send(new StreamView(), "PreventLandscape");
        }

        protected override bool OnBackButtonPressed()
        {
            (this.BindingContext as CameraViewModel).CloseOnBackKey();
            return base.OnBackButtonPressed();
        }
    }
}
