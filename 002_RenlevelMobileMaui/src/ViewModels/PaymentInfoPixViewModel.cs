/*
 * Collects the identification number used to request a PIX QR code and fetches that code. The
 * constructor builds a picker list from the policy's contact identifications. The list keeps only
 * entries in the 11-digit dotted format and puts a placeholder row first. Validate accepts exactly
 * one source: a real picker entry, or typed text in the same format. GetPixQRCode then sends the
 * chosen number, the policy number and the amount to the payment data service. It returns null if
 * that request throws.
 */
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;
using System.Text.RegularExpressions;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Model.Model.Payment;

namespace Renlevel.Mobile.Maui.ViewModels;

public class PaymentInfoPixViewModel :  BaseViewModel
{
    private readonly IPaymentInfoService _paymentInfoService;
    private readonly IPaymentDataService _paymentDataService;
    private readonly IAccountInfoService _accountInfoService;
    /// <summary>
    /// This stays null when the policy has no contact identifications. Otherwise it holds the
    /// matching entries with the placeholder at index 0.
    /// </summary>
    List<ContactIdentification> _contactIdentifications;
    private ContactIdentification? _selectedIdentificationPicker;
    private string? _selectedOtherIdentification;
    private bool _CPFIdentificationIsValid;
    private string _amountText;
    private bool _loading;

    public PaymentInfoPixViewModel(IDialogService dialogService,
        IAccountInfoService accountInfoService, 
        IPaymentInfoService paymentInfoService, 
        IPaymentDataService paymentDataService, 
        IOrientationService orientationService,
        IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider)
    {
        _paymentInfoService = paymentInfoService;
        _paymentDataService = paymentDataService;
        _accountInfoService = accountInfoService;
        if (_paymentInfoService.PaymentMethod == null)
        {
            _paymentInfoService.PaymentMethod = new PaymentTokenModel();
        }

        // Starts true, and nothing in this class changes it afterwards.
        _CPFIdentificationIsValid = true;
        // The literal "$" is written before the amount. A currency code X and an amount of 25
        // therefore read "X $25".
        _amountText = $"{_paymentInfoService.CurrencyCode} ${_paymentInfoService.Amount}";
        if (_paymentInfoService.PolicyDetails.ContactIdentifications.Any())
		{
			// The pattern is three digits, an optional dot, three digits, an optional dot, three
			// digits, an optional hyphen, then two digits. Both "123.456.789-09" and "12345678909"
			// match it.
			string pattern = @"^(\d{3}(\.|)\d{3}(\.|)\d{3}(\-|)\d{2})$";
			var regex = new Regex(pattern);
			_contactIdentifications = _paymentInfoService.PolicyDetails.ContactIdentifications
				.Where(x => regex.IsMatch(x.Identification))
				.ToList();
			// The placeholder has IdentificationId 0, which Validate treats the same as no picker
			// selection. If no identification matches, the list holds only this row.
			_contactIdentifications.Insert(0, new ContactIdentification { 
				ContactId = 0, 
				CountryId = 0, 
				CountryName = "", 
				IdentificationId = 0,
				Identification = Strings.Select,
				IdentificationTypeId = 0
			});
		}
    }

    #region Properties

    public List<ContactIdentification> ContactIdentifications
    {
        get => _contactIdentifications; 
        set
        {
            _contactIdentifications = value;
            OnPropertyChanged(nameof(ContactIdentifications));
        }
    }

    public ContactIdentification? SelectedIdentificationPicker
    {
        get => _selectedIdentificationPicker;
        set
        {
            _selectedIdentificationPicker = value;
            OnPropertyChanged(nameof(SelectedIdentificationPicker));
        }
    }

    public string? SelectedOtherIdentification
    {
        get => _selectedOtherIdentification;
        set
        {
            _selectedOtherIdentification = value;
            OnPropertyChanged(nameof(SelectedOtherIdentification));
        }
    }

    public bool CPFIdentificationIsValid
    {
        get => _CPFIdentificationIsValid; 
        set
        {
            _CPFIdentificationIsValid = value;
            OnPropertyChanged(nameof(CPFIdentificationIsValid));
        }
    }

    public string AmountText
    {
        get => _amountText; 
        set
        {
            _amountText = value;
            OnPropertyChanged(nameof(AmountText));
        }
    }

    #endregion

    public bool Validate()
    {
        var pattern = @"^(\d{3}(\.|)\d{3}(\.|)\d{3}(\-|)\d{2})$";
        var regex = new Regex(pattern);

        // && binds tighter than ||, so there are three accepted cases. First, no picker selection
        // plus valid typed text. Second, the placeholder (id <= 0) plus valid typed text. Third, a
        // real entry (id > 0) with no typed text. For example, a real entry with id 5 plus any
        // typed text returns false.
        if(_selectedIdentificationPicker == null && !string.IsNullOrEmpty(_selectedOtherIdentification) && regex.IsMatch(_selectedOtherIdentification) ||
            _selectedIdentificationPicker != null && _selectedIdentificationPicker.IdentificationId <= 0 && !string.IsNullOrEmpty(_selectedOtherIdentification) && regex.IsMatch(_selectedOtherIdentification) ||
            _selectedIdentificationPicker != null && _selectedIdentificationPicker.IdentificationId > 0 && string.IsNullOrEmpty(_selectedOtherIdentification))
        {
            return true;
        }

        return false;
    }

    public async Task<BZPixModel> GetPixQRCode()
    {
        IsBusy = true;
        // Typed text wins over the picker. This relies on Validate having returned true, which
        // guarantees that a real picker entry exists whenever the text is empty.
        string cpf = string.IsNullOrEmpty(_selectedOtherIdentification) ? _selectedIdentificationPicker.Identification : _selectedOtherIdentification;
        // A failed request gives null, which the page shows as no service available.
        BZPixModel pixModel = null;
        try
        {
            pixModel = await _paymentDataService.GetPixQRCode(_accountInfoService.PolicyNumber, cpf, _paymentInfoService.Amount, null);
        }
        catch (Exception) { }
        IsBusy = false;
        return pixModel; 
    }
}
