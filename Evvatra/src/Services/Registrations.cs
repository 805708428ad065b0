using XLabs.Ioc;
using Evvatra.Data;
using Evvatra.Interfaces;
using Evvatra.ViewModels;

namespace Evvatra.Services
{
    /// <summary>
    /// The app's own registrations, made by the platform head before it creates App (App's
    /// constructor already resolves from the container). The head adds its platform services.
    /// </summary>
    public static class Registrations
    {
        public static SimpleContainer Register()
        {
            var container = new SimpleContainer();
            Resolver.SetResolver(container);

            container.Register<IContainer>(container);
            container.Register<ISettings, Settings>();
            container.Register<ICountriesService, CountriesService>();
            container.RegisterSingle<PlateDatabase, PlateDatabase>();
            container.RegisterSingle<IOnlineLprHelper, OnlineLprHelper>();
            container.RegisterSingle<IOnlineLprService, OnlineLprService>();
            container.Register<IExceptionTaskHandler, ExceptionTaskHandler>();
            container.Register<IDialogManagerService, DialogManagerService>();

            container.Register<ScanViewModel>();
            container.Register<CarNumberListViewModel>();
            container.Register<SettingsViewModel>();
            container.Register<LoginViewModel>();
            container.Register<CameraViewModel>();

            return container;
        }
    }
}
