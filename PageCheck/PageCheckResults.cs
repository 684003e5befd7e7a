/*
 * Loads one page's data through the main page, runs a health check on it, and shows the result
 * rows with tick and cross totals. The constructor starts the load and adds this page to the main
 * page's CheckIAPRefresh list. Both back paths remove it again, so IAPRefresh calls stop after
 * leaving.
 */
using System;
using System.Collections.Generic;
using PageCheck;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement;



namespace PageCheck
{
    public partial class PageCheckResults : ContentPage
    {

        MainAppPage mainAppPage;
        PC_FacebookPage pageChecked;
        PageHealthCheck pageChecker;
        public PageCheckResults(MainAppPage main ,string pageId)
        {
            InitializeComponent();

            this.mainAppPage = main;

            NavigationPage.SetHasNavigationBar(this, false);

            pageChecker = new PageHealthCheck();

            // lazyLoad is async void, so the constructor returns before the data arrives, and any
            // exception it throws is not seen here.
            lazyLoad(pageId);


            mainAppPage.CheckIAPRefresh.Add(this);



        }

        public async void lazyLoad(string pageId)
        {

            // The spinner stays visible and the table hidden until the totals are filled.
            actLoading.IsVisible = true;
            tblChecks.IsVisible = false;

            this.pageChecked = await mainAppPage.GetPageData(pageId);

            pageChecker.PopulateResults(pageChecked);

            
            tblChecks.ItemsSource = pageChecker.results;
            totCross.Text = pageChecker.totCross.ToString();
            totTicks.Text = pageChecker.totTick.ToString();

            actLoading.IsVisible = false;
            tblChecks.IsVisible = true;

        }

       



        void HandleBack_Clicked(object sender, EventArgs e)
        {
            mainAppPage.CheckIAPRefresh.Remove(this);
            Navigation.PopAsync(true);
        }

        protected override bool OnBackButtonPressed()
        {
            mainAppPage.CheckIAPRefresh.Remove(this);
            return base.OnBackButtonPressed();
        }

        void Handle_Clicked(object sender, EventArgs e)
        {
            mainAppPage.HandleIAP();
        }

        public void IAPRefresh()
        {
            // Clearing ItemsSource first makes the list rebuild, even though the same results
            // collection is assigned again.
            tblChecks.ItemsSource = null;

            tblChecks.ItemsSource = pageChecker.results;

        }


    }



}
