/*
 * Keeps a back history of visited tabs so the hardware back button returns to the previous tab
 * instead of leaving the page. Each tab change pushes the tab being left onto a stack, unless the
 * change comes from going back, and the page title follows the selected tab.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evvatra.Interfaces;
using XLabs.Ioc;
using System;
using System.Collections.Generic;

namespace Evvatra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageView : TabbedPage
    {
        public MainPageView()
        {
            InitializeComponent();
            // Registers this instance in the container so later resolves of MainPageView get this
            // page.
            Resolver.Resolve<IContainer>().Register<MainPageView>(this);
            // With History off the list stays out until History is turned on and the app restarted.
            if (!Resolver.Resolve<ISettings>().History)
                Children.Remove(Resolver.Resolve<CarNumberList>());

            // Seeding lastPage lets the first tab change push the starting tab.
            lastPage = CurrentPage;
            CurrentPageChanged += MainPageView_CurrentPageChanged;
        }
        Page lastPage;
        Stack<Page> pages = new Stack<Page>();
        bool popHistory = false;
        void MainPageView_CurrentPageChanged(object sender, EventArgs e)
        {
            if (CurrentPage == null) return;
            if (!popHistory)
            {
                pages.Push(lastPage);
            }
            lastPage = CurrentPage;
            this.Title = CurrentPage.Title;
        }
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (pages.Count > 0)
                {
                    // The flag is set only while CurrentPage is assigned, so a change raised by
                    // this pop is not pushed again.
                    popHistory = true;
                    CurrentPage = pages.Pop();
                    popHistory = false;
                    return true;
                }
            }
            catch { }

            // With an empty history, back falls through to the default handling.
            return base.OnBackButtonPressed();
        }
    }
}
