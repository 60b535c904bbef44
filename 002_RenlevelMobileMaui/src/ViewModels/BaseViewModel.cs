/*
 * Base view model that gives pages change notification, a busy flag, toolbar navigation and
 * contact actions. A toolbar tap runs through ToolBarTapCommand to OnToolBarTapped, which calls
 * ShowNavigationPage; that method resolves a view from IViewResolverService and pushes it onto
 * Navigation after removing any older page of the same type. The owning view must set Navigation
 * and Page first, because the navigation methods do nothing while Navigation is null. LatestPage,
 * ComingFromBackground and the debug flag are static, so every view model shares them.
 * IdCardAvailable is filled from the account service and then kept current by
 * IdCardAvailableMessage.
 */
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Maui.Contracts.Services;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel.Communication;
using Renlevel.Mobile.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Renlevel.Mobile.Localization;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected readonly IDialogService DialogService;
        public readonly IAccountInfoService AccountInfoService;
        private readonly IOrientationService _orientationService;
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Set by both ShowNavigationPage overloads before the push, so it changes even when no
        /// push follows; after a failed view resolution it becomes null.
        /// </summary>
        public static Page? LatestPage;
        /// <summary>
        /// Set to true by HandleContact after the email composer, the dialer or the unsupported
        /// alert has been shown; nothing in this class sets it back.
        /// </summary>
        public static bool ComingFromBackground;

        /// <summary>
        /// The backing field is static while the property is per instance, so one value is shared
        /// by all view models, and each constructor sets it back to false.
        /// </summary>
        private static bool _isDebug;
        public bool IsDebug
        {
            get { return _isDebug; }
            set { _isDebug = value; OnPropertyChanged(); }
        }

        public BaseViewModel(IDialogService dialogService, IAccountInfoService accountInfoService, IOrientationService orientationService, IServiceProvider serviceProvider)
        {
            DialogService = dialogService;
            AccountInfoService = accountInfoService;
            _orientationService = orientationService;
            _serviceProvider = serviceProvider;

            // The async lambda is taken as a plain action, so the command does not await it, and
            // an exception rethrown by ShowNavigationPage is not returned to the command's caller.
            ToolBarTapCommand = new Command(async t => await OnToolBarTapped(t));

            // The messenger holds this view model only weakly; each message copies its flag into
            // IdCardAvailable, which raises PropertyChanged for bindings.
            WeakReferenceMessenger.Default.Register<IdCardAvailableMessage>(this, (r, m) =>
            {
                IdCardAvailable = m.IsAvailable;
            });

            // Starts from the service's current value, because only messages sent after
            // registration reach the handler.
            IdCardAvailable = accountInfoService.IdCardAvailable;

            // The command can only run while IsBusy is false; IsBusyChanged makes it check this
            // again.
            HandleContactCommand = new Command(HandleContact, x => !IsBusy);

            IsDebug = false;
        }

        public void ForceLandscape()
        {
            _orientationService.ForceLandscape();
        }

        public void ForcePortrait()
        {
            _orientationService.ForcePortrait();
        }

        private bool _idCardAvailable;
        public bool IdCardAvailable
        {
            get { return _idCardAvailable; }
            set
            { _idCardAvailable = value; OnPropertyChanged(); }
        }

        public Command ToolBarTapCommand { get; }

        /// <summary>
        /// The parameter must not be null, because its ToString text picks the case. IdCard checks
        /// the service flag, not the cached IdCardAvailable property. Any other text shows a test
        /// alert; for example "Help" gives "Help Clicked!!!".
        /// </summary>
        public async Task OnToolBarTapped(object text)
        {
            switch (text.ToString())
            {
                case "IdCard":
                    if (AccountInfoService.IdCardAvailable)
                        await ShowNavigationPage(typeof(IdCardView));
                    break;

                case "Contact":
                    await ShowNavigationPage(typeof(ContactView));
                    break;

                case "Settings":
                    await ShowNavigationPage(typeof(SettingsView));
                    break;

                case "Language":
                    await ShowNavigationPage(typeof(LanguageView));
                    break;

                default:
                    await DialogService.ShowAlertAsync(text + " Clicked!!!", Strings.Message, Strings.Ok);
                    break;
            }
        }


        /// <summary>
        /// With the stack [Main, Settings] and this view model on Main, asking for Settings removes
        /// the old Settings page, leaving [Main], and then pushes a newly resolved one, giving
        /// [Main, Settings], so the stack holds only one page of each type.
        /// </summary>
        public async Task ShowNavigationPage(Type pageType)
        {
            if (Page?.GetType() == pageType)
                return;

            // The removal runs before the try block, so its errors skip the error alert.
            var page = Navigation?.NavigationStack.FirstOrDefault(x => x.GetType() == pageType);
            if (page != null)
                Navigation?.RemovePage(page);

            try
            {
                // If IViewResolverService is not registered, GetService returns null and nothing
                // is pushed.
                var pageToShow = _serviceProvider.GetService<IViewResolverService>()?.GetViewbyType(pageType);
                LatestPage = pageToShow;
                if (Navigation != null && pageToShow != null)
                    await Navigation.PushAsync(pageToShow, true);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                    Console.WriteLine(ex.InnerException.Message);
                // The user sees the alert, and the rethrow still passes the failure on to the
                // caller.
                await DialogService.ShowAlertAsync($"{ex.Message}; {ex.InnerException?.Message ?? string.Empty}", "Error", Strings.Ok);
                throw;
            }
        }

        /// <summary>
        /// Works like the Type overload, but the caller passes the page instance and the removal
        /// runs inside the try block.
        /// </summary>
        public async Task ShowNavigationPage(Page pageToShow)
        {
            if (Page?.GetType() == pageToShow.GetType())
                return;

            try
            {
                var page = Navigation?.NavigationStack.FirstOrDefault(x => x.GetType() == pageToShow?.GetType());
                if (page != null)
                    Navigation?.RemovePage(page);

                LatestPage = pageToShow;

                if (Navigation != null && pageToShow != null)
                    await Navigation.PushAsync(pageToShow, true);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                    Console.WriteLine(ex.InnerException.Message);
                await DialogService.ShowAlertAsync($"{ex.Message}; {ex.InnerException?.Message ?? string.Empty}", "Error", Strings.Ok);
                throw;
            }
        }

        /// <summary>
        /// Uses the same guard as ShowNavigationPage: a page of the current page's own type is left
        /// in place. This method only removes a page and never pushes one.
        /// </summary>
        public void RemoveNavigationPage(Type pageType)
        {
            if (Page?.GetType() == pageType)
                return;

            var page = Navigation?.NavigationStack.FirstOrDefault(x => x.GetType() == pageType);

            try
            {
                if (page != null)
                    Navigation?.RemovePage(page);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                    Console.WriteLine(ex.InnerException.Message);
                throw;
            }
        }

        public void RemoveNavigationPage(Page pageToShow)
        {
            if (Page?.GetType() == pageToShow.GetType())
                return;

            try
            {
                var page = Navigation?.NavigationStack.FirstOrDefault(x => x.GetType() == pageToShow.GetType());
                if (page != null)
                    Navigation?.RemovePage(page);
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                    Console.WriteLine(ex.InnerException.Message);
                throw;
            }

        }

        /// <summary>
        /// Both are set from outside; while Navigation is null, the show and remove methods do
        /// nothing.
        /// </summary>
        public INavigation? Navigation { get; set; }
        public Page? Page { get; set; }

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            // Sends the change notice first and then calls IsBusyChanged, so the command checks
            // CanExecute against the new value.
            set { _isBusy = value; OnPropertyChanged(); IsBusyChanged(); }
        }

        /// <summary>
        /// An override must call the base method, or HandleContactCommand will not check its
        /// CanExecute again when IsBusy changes.
        /// </summary>
        public virtual void IsBusyChanged()
        {
            HandleContactCommand.ChangeCanExecute();
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public async void HandleContact(object? contact)
        {
            string? potentialContact = contact?.ToString();

            if (string.IsNullOrEmpty(potentialContact))
            {
                return;
            }

            if (potentialContact.Contains("@"))
            {
                // Hier liegt die E-Mail-Adresse vor.
                
                try
                {
                    // Prüfen, ob E-Mail von aktuellem Betriebssystem unterstützt wird.
                    if (Email.Default.IsComposeSupported)
                    {
                        // Email mit einer Empfängeradresse oeffnen und ggf. benutzerdefinierten Felder füllen.
                        await Email.Default.ComposeAsync(new EmailMessage { To = [.. potentialContact.Split(',', ';')] });
                    }
                    else
                    {
                        // Info, dass kein E-Mail-Versand unterstützt wird.
                        await DialogService.ShowAlertAsync(Strings.NoServicesAvailable, Strings.Message, Strings.Ok);
                    }

                    // Only reached if the compose call or alert did not throw.
                    ComingFromBackground = true;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }
            else
            {
                // Hier liegt die Telefonnummer vor.
                try
                {
                    // Nummer direkt im Telefon-Dialer anzeigen, sodass der Benutzer den entsprechenden Anrufprozess auslösen muss.
                    if (PhoneDialer.Default.IsSupported)
                        PhoneDialer.Default.Open(potentialContact);
                    else
                        await DialogService.ShowAlertAsync(Strings.NoServicesAvailable, Strings.Message, Strings.Ok);

                    // The dialer call is synchronous; the flag is set after it returns.
                    ComingFromBackground = true;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// The command parameter is the email address or phone number to contact.
        /// </summary>
        public Command HandleContactCommand { get; }

        /// <summary>
        /// Sent through WeakReferenceMessenger.Default; the constructor's handler copies
        /// IsAvailable into IdCardAvailable.
        /// </summary>
        public record IdCardAvailableMessage(bool IsAvailable);

    }
}
