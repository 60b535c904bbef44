/*
 * Collects the payer details needed to register a user for a Pix payment and to request its QR
 * code. The constructor prefills the name, contact and address fields from the account and from
 * the policy details held by IPaymentInfoService. GetBZCountries and GetBZStates fill the country
 * and state lists that the pickers choose from. Validate lists the required fields that are still
 * empty or unpicked, and CreateBZUser sends the form as a create-user request. GetPixQRCode asks
 * for a code for the policy number, CPF, payment amount and quotation id, and CleanData blanks the
 * form.
 */
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.Payment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Renlevel.Mobile.Maui.ViewModels
{
    public class PaymentInfoPixCreateUserViewModel : BaseViewModel
    {
        #region Variables
        private readonly IPaymentInfoService _paymentInfoService;
        private readonly IPaymentDataService _paymentDataService;
        private IAccountInfoService _accountInfoService;
        private bool _CPFIdentificationIsValid;
        private bool _isValid;
        private string _name;
        private string _CPFIdentification;
        private string _quotationId;
        private string _email;
        private string _phone;
        private string _address;
        private string _address1;
        private string _number;
        private string _district;
        private ObservableCollection<BZState> _bZStates;
        private ObservableCollection<BZCountry> _bZCountries;
        /// <summary>
        /// The picker selections start as empty objects rather than null. Validate counts them as
        /// missing while their Id is zero or less, and CreateBZUser sends their Ids as the phone
        /// country and the address state.
        /// </summary>
        private BZCountry _selectedCountryPicker;
        private BZState _selectedStatePicker;
        private string _city;
        private string _postalCode;
        /// <summary>
        /// Prefilled from the policy owner's country and province; the request built by
        /// CreateBZUser takes its country and state from the pickers instead.
        /// </summary>
        private string _countryCode;
        private string _state;
        private bool _loading;
        #endregion

        #region Propiedades
        public string State
        {
            get => _state;
            set
            {
                _state = value;
                OnPropertyChanged(nameof(State));
            }
        }

        public string CountryCode
        {
            get => _countryCode;
            set
            {
                _countryCode = value;
                OnPropertyChanged(nameof(CountryCode));
            }
        }

        public string PostalCode
        {
            get => _postalCode;
            set
            {
                _postalCode = value;
                OnPropertyChanged(nameof(PostalCode));
            }
        }

        public string City
        {
            get => _city;
            set
            {
                _city = value;
                OnPropertyChanged(nameof(City));
            }
        }

        public BZState SelectedStatePicker
        {
            get => _selectedStatePicker;
            set
            {
                _selectedStatePicker = value;
                OnPropertyChanged(nameof(SelectedStatePicker));
            }
        }

        public BZCountry SelectedCountryPicker
        {
            get => _selectedCountryPicker;
            set
            {
                _selectedCountryPicker = value;
                OnPropertyChanged(nameof(SelectedCountryPicker));
            }
        }

        public ObservableCollection<BZCountry> BZCountries
        {
            get => _bZCountries;
            set
            {
                _bZCountries = value;
                OnPropertyChanged(nameof(BZCountries));
            }
        }

        public ObservableCollection<BZState> BZStates
        {
            get => _bZStates;
            set
            {
                _bZStates = value;
                OnPropertyChanged(nameof(BZStates));
            }
        }

        public string District
        {
            get => _district;
            set
            {
                _district = value;
                OnPropertyChanged(nameof(District));
            }
        }

        public string Number
        {
            get => _number;
            set
            {
                _number = value;
                OnPropertyChanged(nameof(Number));
            }
        }

        public string Address1
        {
            get => _address1;
            set
            {
                _address1 = value;
                OnPropertyChanged(nameof(Address1));
            }
        }

        public string Address
        {
            get => _address;
            set
            {
                _address = value;
                OnPropertyChanged(nameof(Address));
            }
        }

        public string Phone
        {
            get => _phone;
            set
            {
                _phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string QuotationId
        {
            get => _quotationId;
            set
            {
                _quotationId = value;
                OnPropertyChanged(nameof(QuotationId));
            }
        }

        public string CPFIdentification
        {
            get => _CPFIdentification;
            set
            {
                _CPFIdentification = value;
                OnPropertyChanged(nameof(CPFIdentification));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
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

        public bool IsValid
        {
            get => _isValid;
            set
            {
                _isValid = value;
                OnPropertyChanged(nameof(IsValid));
            }
        }
        #endregion

        #region Contructor
        public PaymentInfoPixCreateUserViewModel(
            IDialogService dialogService,
            IAccountInfoService accountInfoService,
            IPaymentInfoService pamentInfoService,
            IPaymentDataService paymentDataService,
            IOrientationService orientationService,
            IServiceProvider serviceProvider 
            ) :
            base(dialogService, accountInfoService, orientationService, serviceProvider)
        {
            _paymentInfoService = pamentInfoService;
            _paymentDataService = paymentDataService;
            _accountInfoService = accountInfoService;
            // Creates an empty token model when none exists, so later readers of PaymentMethod on
            // the shared service find a value.
            if (_paymentInfoService.PaymentMethod == null)
            {
                _paymentInfoService.PaymentMethod = new PaymentTokenModel();
            }
            // Backing fields are set directly, so no change notifications are raised; bound views
            // read these values when they attach. PolicyDetails must already be set on the payment
            // service, or these reads throw.
            _name = _accountInfoService.MemberFullName;
            _address = _paymentInfoService.PolicyDetails.OwnerAddress;
            _phone = _paymentInfoService.PolicyDetails.Phone;
            _email = _paymentInfoService.PolicyDetails.Email;
            _city = _paymentInfoService.PolicyDetails.OwnerCity;
            _postalCode = _paymentInfoService.PolicyDetails.OwnerPostalCode;
            _countryCode = _paymentInfoService.PolicyDetails.OwnerCountryCode;
            _state = _paymentInfoService.PolicyDetails.OwnerProvince;
            // Fields with no account or policy source start empty and must be filled in by the
            // user.
            _CPFIdentification = string.Empty;
            _quotationId = string.Empty;
            _address1 = string.Empty;
            _number = string.Empty;
            _district = string.Empty;
            _bZStates = new ObservableCollection<BZState>();
            _bZCountries = new ObservableCollection<BZCountry>();
            _selectedCountryPicker = new BZCountry();
            _selectedStatePicker = new BZState();
            _CPFIdentificationIsValid = true;
            _isValid = true;
        }
        #endregion

        #region Functions
        public async Task<BZCountryResponse> GetBZCountries()
        {
            try
            {
                var countries = await _paymentDataService.GetBZCountries();
                // A missing Country list becomes an empty collection so the picker still has a
                // source; the full response is returned to the caller unchanged.
                BZCountries = new ObservableCollection<BZCountry>(countries.Country ?? new List<BZCountry>());
                return countries;
            }
            catch (Exception ex)
            {
                // Logs the innermost exception message, then rethrows with the original stack
                // trace.
                Console.WriteLine(ex.GetInnerMostException().Message);
                throw;
            }
        }

        public async Task<BZStateResponse> GetBZStates()
        {
            try
            {
                var states = await _paymentDataService.GetBZStates();
                // Handled the same way as countries: a null State list yields an empty picker
                // list.
                BZStates = new ObservableCollection<BZState>(states.State ?? new List<BZState>());
                return states;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.GetInnerMostException().Message);
                throw;
            }

        }

        public async Task<BZCreateUserModelResponse> CreateBZUser()
        {
            // IsBusy is cleared once the service call returns.
            IsBusy = true;

            // Optional address parts left empty are sent as a dash, e.g. an empty Number becomes
            // -, while the required fields are sent as typed. The phone country and the state come
            // from the pickers' Ids.
            var createUserModel = new BZCreateUserModelRequest() {
                Name = Name,
                CPF = CPFIdentification,
                Email = Email,
                IsPendingSerpro = false,
                Cellphone = Phone,
                CellphoneCountryId = SelectedCountryPicker.Id,
                Address = new BZAddress() {
                    ZipCode = PostalCode,
                    Address = Address,
                    Complement = !string.IsNullOrEmpty(Address1) ? Address1 : "-", 
                    Number = !string.IsNullOrEmpty(Number) ? Number : "-",
                    District = !string.IsNullOrEmpty(District) ? District : "-",
                    StateId = SelectedStatePicker.Id, 
                    City = City
                },
                Optin = new BZOptin() {
                    IPClient = "192.168.0.1",
                    Accepted = true
                },
                TTL = 0
            };

            // The service's response is passed back as is, and the caller reads its outcome.
            var response = await _paymentDataService.CreateBZUser(createUserModel);

            IsBusy = false;

            return response;
        }

        /// <summary>
        /// Labels for required fields get a trailing asterisk. The second address line's label is
        /// the Address text with 1 appended and has no asterisk, matching Validate, which does not
        /// require that field.
        /// </summary>
        public string NamePlaceholder { get => Strings.Name + " *"; }
        public string EmailPlaceholder { get => Strings.Email + " *"; }
        public string PhonePlaceholder { get => Strings.Phone + " *"; }
        public string AddressPlaceholder { get => Strings.Address + " *";}
        public string Address1Placeholder { get => Strings.Address + "1"; }
        public string CityPlaceholder { get => Strings.City + " *"; }
        public string ZipCodePlaceholder { get => Strings.ZipCode + " *"; }

        /// <summary>
        /// Returns one entry per missing value: a dash, the RequiredField text and the field label,
        /// with CPF using a fixed label. For example, empty Name and Email give two entries, and an
        /// empty list means the form can be submitted. Number, District and the second address line
        /// are not checked; CreateBZUser sends a dash for them when they are empty.
        /// </summary>
        public List<string> Validate()
        {
            List<string> errors = new List<string>();

            if (string.IsNullOrEmpty(Name))
            {
                errors.Add("-" + Strings.RequiredField + " " + Strings.Name);
            }

            if (string.IsNullOrEmpty(CPFIdentification))
            {
                errors.Add("-" + Strings.RequiredField + " CPF");
            }

            if (string.IsNullOrEmpty(Email))
            {
                errors.Add("-" + Strings.RequiredField + " " + Strings.Email);
            }

            if (string.IsNullOrEmpty(Phone))
            {
                errors.Add("-" + Strings.RequiredField + " " + Strings.Phone);
            }

            if (string.IsNullOrEmpty(Address))
            {
                errors.Add("-" + Strings.RequiredField + " " + Strings.Address);
            }

            if (string.IsNullOrEmpty(City))
            {
                errors.Add("-" + Strings.RequiredField + " " + Strings.City);
            }

            if (string.IsNullOrEmpty(PostalCode))
            {
                errors.Add("-" + Strings.RequiredField + " " + Strings.ZipCode);
            }

            // A picker counts as chosen only when its Id is positive, so the empty objects set in
            // the constructor fail this check.
            if (SelectedStatePicker == null || SelectedStatePicker.Id <= 0)
            {
                errors.Add("-" + Strings.RequiredField + " " + Strings.StateProvince); 
            }

            if (SelectedCountryPicker == null || SelectedCountryPicker.Id <= 0)
            {
                errors.Add("-" + Strings.RequiredField + " " + Strings.Country); 
            }

            return errors;
        }

        public async Task<BZPixModel> GetPixQRCode()
        {
            IsBusy = true;

            // The cast gives null if the service returns another type, and a failed request gives
            // null too, which the page shows as no service available.
            BZPixModel response = null;
            try
            {
                // Uses the backing _quotationId, which holds the same value as QuotationId, and
                // the amount held on the payment service.
                response = await _paymentDataService.GetPixQRCode(_accountInfoService.PolicyNumber, CPFIdentification, _paymentInfoService.Amount, _quotationId) as BZPixModel;
            }
            catch (Exception) { }

            // The catch swallows any error, so IsBusy is cleared whether the request succeeded or
            // not.
            IsBusy = false;

            return response;
        }

        /// <summary>
        /// Blanks every form field and replaces the lists and picker selections with empty ones.
        /// The backing fields are written directly, so no change notifications are raised, and
        /// bound controls show the cleared values only after the properties are read again. Unlike
        /// the constructor, this does not refill the fields from the policy, and the validity flags
        /// keep their values.
        /// </summary>
        public void CleanData()
        {
            _name = string.Empty;
            _CPFIdentification = string.Empty;
            _quotationId = string.Empty;
            _email = string.Empty;
            _phone = string.Empty;
            _address = string.Empty;
            _address1 = string.Empty;
            _number = string.Empty;
            _district = string.Empty;
            _bZStates = new ObservableCollection<BZState>();
            _bZCountries = new ObservableCollection<BZCountry>();
            _selectedCountryPicker = new BZCountry();
            _selectedStatePicker = new BZState();
            _city = string.Empty;
            _postalCode = string.Empty;
            _countryCode = string.Empty;
            _state = string.Empty;
        }
        #endregion
    }
}
