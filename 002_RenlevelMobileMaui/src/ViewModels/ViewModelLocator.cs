/*
 * Exposes each view model as a property that resolves it from the App.Services container on every
 * read. The registration's lifetime therefore decides whether a read returns a shared instance or
 * a new one. GetRequiredService throws InvalidOperationException when a type is not registered, so
 * each listed view model needs a registration before its property is read.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class ViewModelLocator
    {
        /// <summary>
        /// No instance is cached here. Two reads of a transient registration give two separate
        /// objects, each with its own state such as loaded lists or busy flags.
        /// </summary>
        public LoginViewModel LoginViewModel => App.Services.GetRequiredService<LoginViewModel>();
        public ContactViewModel ContactViewModel => App.Services.GetRequiredService<ContactViewModel>();
        public MainViewModel MainViewModel => App.Services.GetRequiredService<MainViewModel>();
        /// <summary>
        /// SettingsViewModel fetches languages only when its list is empty, so a registration that
        /// returns a new instance on each read makes every such instance fetch the list again.
        /// </summary>
        public SettingsViewModel SettingsViewModel => App.Services.GetRequiredService<SettingsViewModel>();
        /// <summary>
        /// PolicyViewModel's constructor reads the account's policy type. A new instance picks up
        /// the current type, while a shared one keeps the type it saw when it was created.
        /// </summary>
        public PolicyViewModel PolicyViewModel => App.Services.GetRequiredService<PolicyViewModel>();
        public AgentViewModel AgentViewModel => App.Services.GetRequiredService<AgentViewModel>();
        public LinksViewModel LinksViewModel => App.Services.GetRequiredService<LinksViewModel>();
        public IdCardViewModel IdCardViewModel => App.Services.GetRequiredService<IdCardViewModel>();
        public IdCardPopupViewModel IdCardPopupViewModel => App.Services.GetRequiredService<IdCardPopupViewModel>();
        public DocumentsViewModel DocumentsViewModel => App.Services.GetRequiredService<DocumentsViewModel>();
        public ServicesViewModel ServicesViewModel => App.Services.GetRequiredService<ServicesViewModel>();
        public TeleMedicineViewModel TeleMedicineViewModel => App.Services.GetRequiredService<TeleMedicineViewModel>();
        public PatientRespViewModel PatientRespViewModel => App.Services.GetRequiredService<PatientRespViewModel>();
        public InvoicesViewModel InvoicesViewModel => App.Services.GetRequiredService<InvoicesViewModel>();
        public PaymentMethodViewModel PaymentMethodViewModel => App.Services.GetRequiredService<PaymentMethodViewModel>();
        public PaymentInfoViewModel PaymentInfoViewModel => App.Services.GetRequiredService<PaymentInfoViewModel>();
        public PaymentInfoFWViewModel PaymentInfoFWViewModel => App.Services.GetRequiredService<PaymentInfoFWViewModel>();
        public PaymentInfoPixViewModel PaymentInfoPixViewModel => App.Services.GetRequiredService<PaymentInfoPixViewModel>();
        public PaymentInfoPixQRCodeViewModel PaymentInfoPixQRCodeViewModel => App.Services.GetRequiredService<PaymentInfoPixQRCodeViewModel>();
        public PaymentInfoPixCreateUserViewModel PaymentInfoPixCreateUserViewModel => App.Services.GetRequiredService<PaymentInfoPixCreateUserViewModel>();
        public PaymentSummaryViewModel PaymentSummaryViewModel => App.Services.GetRequiredService<PaymentSummaryViewModel>();
        public ClaimViewModel ClaimViewModel => App.Services.GetRequiredService<ClaimViewModel>();
        public ClaimDetailViewModel ClaimDetailViewModel => App.Services.GetRequiredService<ClaimDetailViewModel>();
        public ClaimTermAndCondicionsViewModel ClaimTermAndCondicionsViewModel => App.Services.GetRequiredService<ClaimTermAndCondicionsViewModel>();
        public ClaimMultipleViewModel ClaimMultipleViewModel => App.Services.GetRequiredService<ClaimMultipleViewModel>();
        public MediaFileManageViewModel MediaFileManageViewModel => App.Services.GetRequiredService<MediaFileManageViewModel>();
    }
}
