/*
 * Builds the app's services and startup navigation in one constructor. Services and view models
 * are registered as singletons in the shared TinyIoC container. Three MessagingCenter
 * subscriptions then turn messages from the Application into calls on the push and API services,
 * resolving those services only when a message arrives. Once the shell is installed, the app
 * checks for an existing user and, if that call succeeds, moves to the status page and starts the
 * dialer.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Communicator_App.Services;
using Communicator_App.ViewModels;

using System.Collections.Generic;
using TinyIoC;

namespace Communicator_App
{
    public partial class App : Application
    {

        public App()
        {
            InitializeComponent();

            // Registrations must come before the subscriptions and the user check, because Resolve
            // throws TinyIoCResolutionException for any type not yet registered.
            TinyIoCContainer.Current.Register<IDataStore<Models.Item>, HistoryDataStore>().AsSingleton();
            TinyIoCContainer.Current.Register<IApiService, ApiService>().AsSingleton();
            TinyIoCContainer.Current.Register<IDialer, Dialer>().AsSingleton();
            TinyIoCContainer.Current.Register<IPushService, PushService>().AsSingleton();

            TinyIoCContainer.Current.Register<LoginViewModel>().AsSingleton();
            TinyIoCContainer.Current.Register<StatusViewModel>().AsSingleton();
            TinyIoCContainer.Current.Register<HistoryViewModel>().AsSingleton();
            
            MessagingCenter.Subscribe<Application, Dictionary<string, string>>(this, "notification", (sender, dictionary) =>
            {
                TinyIoCContainer.Current.Resolve<IPushService>().NewPush(dictionary);
            });

            // A new token goes to the push service first and then to the API service, and both
            // resolve to the same singleton instances on every message.
            MessagingCenter.Subscribe<Application, string>(this, "token", (sender, token) =>
            {
                TinyIoCContainer.Current.Resolve<IPushService>().NewToken(token);
                TinyIoCContainer.Current.Resolve<IApiService>().UpdatePushToken(token);
            });

            MessagingCenter.Subscribe<Application, bool>(this, "system_alert_window", (sender, granted) =>
            {
                TinyIoCContainer.Current.Resolve<IPushService>().SetSystemAlertWindowPermissionResult(granted);
            });

            // MainPage has to be an AppShell before Shell.Current is used below.
            MainPage = new AppShell();

            // Check if user is already logged in
            try
            {
                // if so, redirect to StatusPage
                TinyIoCContainer.Current.Resolve<IApiService>().GetUser();
                Shell.Current.GoToAsync("//StatusPage");

                // Start the dialer service
                TinyIoCContainer.Current.Resolve<IDialer>().StartService();
            }
            catch (Exception ex)
            {
                // Any exception thrown by GetUser, the navigation call or StartService ends up
                // here, so the dialer starts only when both earlier calls return without throwing.
                Console.WriteLine(ex.ToString());
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
