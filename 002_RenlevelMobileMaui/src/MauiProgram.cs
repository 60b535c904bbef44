/*
 * Builds the MAUI application host. It binds the App class as the root, registers two bundled
 * fonts under aliases, and fills the dependency-injection container with views, view models, data
 * services, repositories and an HTTP handler before building. Nothing here creates these objects;
 * the container builds each one when it is first requested and fills its constructor parameters
 * from the same registrations, so the order of the registration lines does not matter. Singleton
 * entries live for the whole app run and share their state with every consumer, while transient
 * entries are constructed anew on every resolution.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Model;
using Renlevel.Mobile.MauiCore.Repositories;
using Renlevel.Mobile.MauiCore.Services.Data;
using Renlevel.Mobile.MauiCore.Services.Shared;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Platforms.Android.Services;
using Renlevel.Mobile.Maui.Services;
using Renlevel.Mobile.Maui.Views;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Handlers;

namespace Renlevel.Mobile.Maui
{
    public static class MauiProgram
    {
        /// <summary>
        /// The returned MauiApp owns the built service provider, so every view model and service is
        /// resolved through the registrations made here.
        /// </summary>
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .ConfigureFonts(fonts =>
                {
                    // The second argument is the alias that XAML and code use as FontFamily, while
                    // the first must match a font file bundled with the app.
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                });

            // Add services by use injection

            // Views
            builder.Services.AddSingleton<LoginView>();

            // ViewModels
            builder.Services.AddSingleton<LoginViewModel>();
            // These view models are singletons, so page state such as loaded data or entered
            // values survives leaving and returning to a page until the process ends.
            builder.Services.AddSingleton<MenuViewModel>();
            builder.Services.AddSingleton<ContactViewModel>();
            builder.Services.AddSingleton<MainViewModel>();
            builder.Services.AddSingleton<SettingsViewModel>();
            builder.Services.AddSingleton<PolicyViewModel>();
            builder.Services.AddSingleton<AgentViewModel>();
            builder.Services.AddSingleton<LinksViewModel>();
            builder.Services.AddSingleton<IdCardViewModel>();
            builder.Services.AddSingleton<IdCardPopupViewModel>();
            builder.Services.AddSingleton<DocumentsViewModel>();
            builder.Services.AddSingleton<ServicesViewModel>();
            builder.Services.AddSingleton<TeleMedicineViewModel>();
            builder.Services.AddSingleton<PatientRespViewModel>();
            builder.Services.AddSingleton<InvoicesViewModel>();
            // The payment and claim view models from here down are mostly transient: each
            // resolution gets a fresh instance, so values from an earlier payment or claim flow do
            // not carry over into the next one.
            builder.Services.AddTransient<PaymentMethodViewModel>();
            builder.Services.AddTransient<PaymentInfoViewModel>();
            builder.Services.AddTransient<PaymentInfoFWViewModel>();
            builder.Services.AddTransient<PaymentInfoPixViewModel>();
            builder.Services.AddTransient<PaymentInfoPixQRCodeViewModel>();
            // Registered as a singleton, unlike its transient neighbours, so a single instance and
            // its state are shared across every resolution.
            builder.Services.AddSingleton<PaymentInfoPixCreateUserViewModel>();
            builder.Services.AddTransient<PaymentSummaryViewModel>();
            builder.Services.AddTransient<ClaimViewModel>();
            builder.Services.AddTransient<ClaimDetailViewModel>();
            builder.Services.AddTransient<ClaimTermAndCondicionsViewModel>();
            builder.Services.AddTransient<ClaimMultipleViewModel>();
            builder.Services.AddTransient<MediaFileManageViewModel>();

            // Model
            builder.Services.AddSingleton<IPaymentInfoService, PaymentInfoService>();
            // Interface-to-class pairs: consumers ask for the interface, so swapping the
            // implementation only needs this line changed.
            builder.Services.AddSingleton<IAccountInfoService, AccountInfoService>();

            // Services
            builder.Services.AddSingleton<IOrientationService, OrientationService>();
            builder.Services.AddSingleton<IAppLoadService, AppLoadService>();
            builder.Services.AddSingleton<ILocalizeService, LocalizeService>();
            builder.Services.AddSingleton<IAppInfoService, AppInfoService>();
            builder.Services.AddSingleton<IGooglePayService, GooglePayService>();
            builder.Services.AddSingleton<IAnalyticsService, AnalyticsService>();
            builder.Services.AddSingleton<IProgressService, ProgressService>();
            builder.Services.AddSingleton<IViewResolverService, ViewResolverService>();

            //IRepositories
            builder.Services.AddSingleton<ISettingsRepository, SettingsRepository>();
            // Repositories, like the data services below, are singletons, so any data they keep in
            // memory is shared by all view models that receive them.
            builder.Services.AddSingleton<IUserRepository, UserRepository>();
            builder.Services.AddSingleton<IPolicyRepository, PolicyRepository>();
            builder.Services.AddSingleton<IPaymentRepository, PaymentRepository>();
            builder.Services.AddSingleton<IMedicalIntakeRepository, MedicalIntakeRepository>();
            builder.Services.AddSingleton<IClaimRepository, ClaimRepository>();
            builder.Services.AddSingleton<ICentersExcellenceRepository, CentersExcellenceRepository>();

            //IServices
            builder.Services.AddSingleton<IConnectionService, ConnectionService>();
            builder.Services.AddSingleton<IDialogService, DialogService>();
            builder.Services.AddSingleton<IRestService, RestService>();
            builder.Services.AddSingleton<IUserDataService, UserDataService>();
            builder.Services.AddSingleton<ISettingsDataService, SettingsDataService>();
            builder.Services.AddSingleton<IPolicyDataService, PolicyDataService>();
            builder.Services.AddSingleton<IPaymentDataService, PaymentDataService>();
            builder.Services.AddSingleton<IMedicalIntakeService, MedicalIntakeService>();
            builder.Services.AddSingleton<IClaimService, ClaimService>();
            builder.Services.AddSingleton<ICentersExcellenceService, CentersExcellenceService>();
            // Handlers Services
            builder.Services.AddSingleton<HttpClientHandler>();


            // Build freezes the registrations into the app's service provider; anything added to
            // builder.Services after this point is not part of it.
            return builder.Build();
        }
    }
}
