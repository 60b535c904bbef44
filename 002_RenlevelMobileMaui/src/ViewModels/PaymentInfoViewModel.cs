/*
 * Drives the card and bank-draft (ACH) payment form. Two view flags select which form is active,
 * and setting one flag true clears the other. The card number setter drives the detected issuer,
 * which in turn sets the logo and the CVV placeholder that sizes the CVV check. Validate checks
 * only the active form and updates the bound IsValid flags. On success it copies the entered
 * values into the shared payment info service as either a CreditCard or an ACH payment method. If
 * neither view flag is set, the ACH form is the one checked and summarized.
 */
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Model.Model.Payment;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Enums;
using System;
using System.Globalization;
using Microsoft.Maui.Storage;

namespace Renlevel.Mobile.Maui.ViewModels;

public class PaymentInfoViewModel : BaseViewModel
{
    private readonly IPaymentInfoService _paymentInfoService;
    private readonly IServiceProvider _serviceProvider;
    private bool _enableACHView;
    private bool _enableCreditCardView;
    private bool _enableACHPayment;
    private bool _enableCreditCardPayment;
    private bool _loading;
    private string? _cardName;
    private string? _cardNumber;
    private string? _cardExpiration;
    private string? _cardCVV;
    private CreditCard.CreditCardIssuer _cardIssuer;
    private string _cardImage;
    private string? _cardCVVPh;
    private bool _enabledStoreCard;
    private string? _accountName;
    private string? _accountAbaNumber;
    private string? _accountNumber;
    private string? _accountCheckNumber;
    private string? _accountNumberConfirmation;
    private bool _cardNameIsValid;
    private bool _cardNumberIsValid;
    private bool _cardExpirationIsValid;
    private bool _cardCVVIsValid;
    private bool _accountNameIsValid;
    private bool _accountAbaNumberIsValid;
    private bool _accountNumberIsValid;
    private bool _accountNumberConfirmationIsValid;

    public bool EnableCreditCardPayment
    {
        get { return _enableCreditCardPayment; }
        set
        {
            _enableCreditCardPayment = value;
            OnPropertyChanged(nameof(EnableCreditCardPayment));
        }
    }

    public bool EnableACHPayment
    {
        get { return _enableACHPayment; }
        set 
        { 
            _enableACHPayment = value;
            OnPropertyChanged(nameof(EnableACHPayment));
        }
    }

    /// <summary>
    /// Setting this true also sets EnableACHView false through its setter, so at most one view is
    /// active. Setting it false does not touch the other flag, so both flags can end up false.
    /// </summary>
    public bool EnableCreditCardView
    {
        get { return _enableCreditCardView; }
        set 
        {
            _enableCreditCardView = value;
            if (value)
            {
                // Passing false into the other setter does not re-enter this one, because that
                // setter only resets this flag when its value is true.
                EnableACHView = false;
            }
            OnPropertyChanged(nameof(EnableCreditCardView));
        }
    }
    public bool EnableACHView
    {
        get { return _enableACHView; }
        set 
        {
            _enableACHView = value;
            if (value)
            {
                EnableCreditCardView = false;
            }
            OnPropertyChanged(nameof(EnableACHView));
        }
    }

    public bool Loading
    {
        get { return _loading; }
        set
        {
            _loading = value;
            OnPropertyChanged(nameof(Loading));
        }
    }

    #region CreditCard Properties
    public string? CardName
    {
        get { return _cardName; }
        set
        {
            _cardName = value;
            OnPropertyChanged(nameof(CardName));
        }
    }

    public string? CardNumber
    {
        get { return _cardNumber; }
        set
        {
            _cardNumber = value;
            // Each change re-detects the issuer. The CardIssuer setter then updates CardImage and
            // CardCVVPh before this property's own change notice is raised.
            CardIssuer = CreditCard.GetIssuer(value);
            OnPropertyChanged(nameof(CardNumber));
        }
    }
    public string? CardExpiration
    {
        get { return _cardExpiration; }
        set
        {
            _cardExpiration = value;
            OnPropertyChanged(nameof(CardExpiration));
        }
    }
    public string? CardCVV
    {
        get { return _cardCVV; }
        set
        {
            _cardCVV = value;
            OnPropertyChanged(nameof(CardCVV));
        }
    }

    public CreditCard.CreditCardIssuer CardIssuer
    {
        get { return _cardIssuer; }
        set
        {
            _cardIssuer = value;
            CardImage = CreditCard.GetCreditCardLogo(value);
            // The placeholder length is the CVV length that Validate requires: 4 characters for
            // American Express and 3 for every other issuer.
            CardCVVPh = value == CreditCard.CreditCardIssuer.AmericanExpress ? "0123" : "012";
            OnPropertyChanged(nameof(CardIssuer));
        }
    }

    public string CardImage
    {
        // Before any issuer has been assigned, the unknown-card logo is shown.
        get => _cardImage ?? "unknown_cc.png";
        set
        {
            _cardImage = value;
            OnPropertyChanged(nameof(CardImage));
        }
    }

    public string? CardCVVPh
    {
        // Without an assigned placeholder, the 3-character default applies, so the CVV check
        // expects three characters.
        get => string.IsNullOrEmpty(_cardCVVPh) ? "012" : _cardCVVPh;
        set
        {
            _cardCVVPh = value;
            OnPropertyChanged(nameof(CardCVVPh));
        }
    }

    public bool EnabledStoreCard
    {
        get { return _enabledStoreCard; }
        set
        {
            _enabledStoreCard = value;
            OnPropertyChanged(nameof(EnabledStoreCard));
        }
    }
    #endregion

    #region Account Draft Properties
    public string? AccountName
    {
        get { return _accountName; }
        set
        {
            _accountName = value;
            OnPropertyChanged(nameof(AccountName));
        }
    }

    public string? AccountAbaNumber
    {
        get { return _accountAbaNumber; }
        set
        {
            _accountAbaNumber = value;
            OnPropertyChanged(nameof(AccountAbaNumber));
        }
    }
    public string? AccountNumber
    {
        get { return _accountNumber; }
        set
        {
            _accountNumber = value;
            OnPropertyChanged(nameof(AccountNumber));
        }
    }
    public string? AccountCheckNumber
    {
        get { return _accountCheckNumber; }
        set
        {
            _accountCheckNumber = value;
            OnPropertyChanged(nameof(AccountCheckNumber));
        }
    }
    public string? AccountNumberConfirmation
    {
        get { return _accountNumberConfirmation; }
        set
        {
            _accountNumberConfirmation = value;
            OnPropertyChanged(nameof(AccountNumberConfirmation));
        }
    }

    #endregion

    #region Validation Properties

    public bool CardNameIsValid
    {
        get => _cardNameIsValid; 
        set
        {
            _cardNameIsValid = value;
            OnPropertyChanged(nameof(CardNameIsValid));
        }
    }

    public bool CardNumberIsValid
    {
        get => _cardNumberIsValid;
        set
        {
            _cardNumberIsValid = value;
            OnPropertyChanged(nameof(CardNumberIsValid));
        }
    }

    public bool CardExpirationIsValid
    {
        get => _cardExpirationIsValid;
        set
        {
            _cardExpirationIsValid = value;
            OnPropertyChanged(nameof(CardExpirationIsValid));
        }
    }

    public bool CardCVVIsValid
    {
        get => _cardCVVIsValid;
        set
        {
            _cardCVVIsValid = value;
            OnPropertyChanged(nameof(CardCVVIsValid));
        }
    }

    public bool AccountNameIsValid
    {
        get => _accountNameIsValid;
        set
        {
            _accountNameIsValid = value;
            OnPropertyChanged(nameof(AccountNameIsValid));
        }
    }

    public bool AccountAbaNumberIsValid
    {
        get => _accountAbaNumberIsValid;
        set
        {
            _accountAbaNumberIsValid = value;
            OnPropertyChanged(nameof(AccountAbaNumberIsValid));
        }
    }

    public bool AccountNumberIsValid
    {
        get => _accountNumberIsValid;
        set
        {
            _accountNumberIsValid = value;
            OnPropertyChanged(nameof(AccountNumberIsValid));
        }
    }

    public bool AccountNumberConfirmationIsValid
    {
        get => _accountNumberConfirmationIsValid;
        set
        {
            _accountNumberConfirmationIsValid = value;
            OnPropertyChanged(nameof(AccountNumberConfirmationIsValid));
        }
    }

    #endregion

    public PaymentInfoViewModel(IDialogService dialogService, 
        IAccountInfoService accountInfoService, 
        IPaymentInfoService paymentInfoService, 
        IOrientationService orientationService,
        IServiceProvider serviceProvider) : base(dialogService, accountInfoService, orientationService, serviceProvider)
	{
        _paymentInfoService = paymentInfoService;
        _serviceProvider = serviceProvider;
        // SummarizeInfo writes into the properties of PaymentMethod, so an instance must exist
        // before that call.
        if (_paymentInfoService.PaymentMethod == null)
        {
            _paymentInfoService.PaymentMethod = new PaymentTokenModel();
        }
        // All flags start true, so no field shows as invalid until Validate runs for the first
        // time.
        _cardNameIsValid = true;
        _cardNumberIsValid = true;
        _cardExpirationIsValid = true;
        _cardCVVIsValid = true;
        _accountNameIsValid = true;
        _accountAbaNumberIsValid = true;
        _accountNumberIsValid = true;
        _accountNumberConfirmationIsValid = true;
    }

    #region Validation

    public bool Validate()
    {
        bool result;
        // Only the active form's flags are recomputed. The other form's flags keep their last
        // values.
        if (EnableCreditCardView)
        {
            //CardName
            CardNameIsValid = !string.IsNullOrEmpty(_cardName);

            //CardNumber
            CardNumberIsValid = !string.IsNullOrEmpty(_cardNumber) && CardIssuer != CreditCard.CreditCardIssuer.Unknown_CC;

            //CardExpiration
            CardExpirationIsValid = !string.IsNullOrEmpty(_cardExpiration) && DateTime.TryParseExact(CardExpiration, "MMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var expirationDate)
                && new DateTime(expirationDate.Year, expirationDate.Month, DateTime.DaysInMonth(expirationDate.Year, expirationDate.Month)) >= DateTime.Today;

            //CardCVV
            CardCVVIsValid = !string.IsNullOrEmpty(_cardCVV) && CardCVVPh.Length == _cardCVV.Length;

            // The card number counts only when an issuer is recognized. Expiry is parsed as MMyyyy
            // and stays valid through the last day of that month: "022028" holds until 29 Feb
            // 2028. The CVV length must equal the placeholder length, so an American Express card
            // needs 4 characters, such as "1234".
            result = CardNameIsValid && CardNumberIsValid && CardExpirationIsValid && CardCVVIsValid;
        }
        else
        {
            AccountNameIsValid = !string.IsNullOrEmpty(_accountName);
            AccountAbaNumberIsValid = !string.IsNullOrEmpty(_accountAbaNumber);
            AccountNumberIsValid = !string.IsNullOrEmpty(_accountNumber);
            // The account number and its confirmation must match exactly, with an ordinal string
            // comparison. For example, "0123" and "123" do not match.
            AccountNumberConfirmationIsValid = !string.IsNullOrEmpty(_accountNumberConfirmation) && _accountNumber == _accountNumberConfirmation;

            result = AccountNameIsValid && AccountAbaNumberIsValid && AccountNumberIsValid && AccountNumberConfirmationIsValid;

        }


        // The shared service changes only when every field of the active form passes, so a failed
        // check leaves its earlier values in place.
        if(result)
		{
            SummarizeInfo();
        }
        return result;
	}

	void SummarizeInfo()
	{
        if (EnableCreditCardView)
        {
            _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.CreditCard;
            _paymentInfoService.PaymentMethod.AccountName = CardName;
            _paymentInfoService.PaymentMethod.AccountInfo1 = CardNumber;
            // The detected issuer is converted to the form that CreditCard.GetFirstDataIssuer
            // produces, rather than stored as the enum itself.
            _paymentInfoService.PaymentMethod.AccountInfo2 = CreditCard.GetFirstDataIssuer(CardIssuer);
            // Validate has already confirmed that this string parses. It is shortened to a
            // two-digit year, so "072030" becomes "0730".
            _paymentInfoService.PaymentMethod.AccountInfo3 = DateTime.ParseExact(CardExpiration, "MMyyyy", CultureInfo.InvariantCulture).ToString("MMyy");
            _paymentInfoService.PaymentMethod.CVV = CardCVV;
            // The check number is cleared so no value from an earlier ACH entry remains on a card
            // payment.
            _paymentInfoService.PaymentMethod.CheckNumber = string.Empty;
            // Only card payments carry the user's store-card choice. The ACH branch always sets it
            // to false.
            _paymentInfoService.StoreCard = EnabledStoreCard;
        }
        else
        {
            _paymentInfoService.PaymentMethodType = PaymentMethodTypeEnum.ACH;
            _paymentInfoService.PaymentMethod.AccountName = AccountName;
            _paymentInfoService.PaymentMethod.AccountInfo1 = AccountNumber;
            // The routing number gets a country suffix, so "123456789" becomes "123456789/US".
            _paymentInfoService.PaymentMethod.AccountInfo2 = $"{AccountAbaNumber}/US";
            // The account holder's email from the account info service fills the third info slot
            // for ACH payments.
            _paymentInfoService.PaymentMethod.AccountInfo3 = AccountInfoService.Email;
            // The CVV is cleared so no value from an earlier card entry remains on an ACH payment.
            _paymentInfoService.PaymentMethod.CVV = string.Empty;
            _paymentInfoService.PaymentMethod.CheckNumber = AccountCheckNumber;
            _paymentInfoService.StoreCard = false;
        }
	}

    #endregion
}
