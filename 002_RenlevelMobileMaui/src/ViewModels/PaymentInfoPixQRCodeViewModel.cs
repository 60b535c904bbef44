/*
 * Holds a PIX QR code response and its payment status for display and sharing. GetPixStatus asks
 * the payment data service for the status of the code's identifier. When that status is "paid", it
 * copies the response into the payment info service that is shared with the other payment view
 * models. ShareText and ClipboardText pass the QR content to the sharing helper. Every method
 * except CleanData reads BZPixModel, so that property must be set before they are called.
 */
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;
using System;
using System.Threading.Tasks;

namespace Renlevel.Mobile.Maui.ViewModels;

public class PaymentInfoPixQRCodeViewModel : BaseViewModel
{
    private readonly IPaymentInfoService _paymentInfoService;
    private readonly IPaymentDataService _paymentDataService;
    /// <summary>
    /// Holds the latest status result. GetPixStatus and CleanData write this field directly, so the
    /// BZPixStatusModel change notification does not fire for those writes.
    /// </summary>
    private BZPixModel _bZPixModel;
    private BZPixStatusModel _bZPixStatusModel;

    public PaymentInfoPixQRCodeViewModel(IDialogService dialogService,
        IAccountInfoService accountInfoService,
        IPaymentInfoService paymentInfoService,
        IPaymentDataService paymentDataService,
        IOrientationService orientationService,
        IServiceProvider serviceProvider)
        : base(dialogService, accountInfoService, orientationService, serviceProvider)
    {
        _paymentInfoService = paymentInfoService;
        _paymentDataService = paymentDataService;
    }

    

    #region Properties


    public BZPixModel BZPixModel
    {
        get { return _bZPixModel; }
        set
        {
            _bZPixModel = value;
            OnPropertyChanged(nameof(BZPixModel));
        }
    }
    public BZPixStatusModel BZPixStatusModel
    {
        get { return _bZPixStatusModel; }
        set
        {
            _bZPixStatusModel = value;
            OnPropertyChanged(nameof(BZPixStatusModel));
        }
    }

    #endregion

    public void CleanData()
    {
        // Only the status is cleared. The QR response in _bZPixModel stays, so the same code can
        // be queried again.
        _bZPixStatusModel = null;
    }

    public async Task GetPixStatus()
    {
        // A null PIXUUId is sent as an empty string. The returned status replaces any earlier one.
        _bZPixStatusModel = await _paymentDataService.GetPixStatus(_bZPixModel.PIXUUId ?? "");
        // The comparison is exact and case-sensitive. Any other status value leaves the shared
        // payment info service as it was.
        if(_bZPixStatusModel.PixStatus == "paid")
        {
            SummarizeInfo();
        }
    }

	/// <summary>
	/// Fills the shared payment service as a PIX payment with the fixed "PIXPayment/BR" marker,
	/// never stores a card, and keeps the whole QR response.
	/// </summary>
	void SummarizeInfo()
    {
        _paymentInfoService.PaymentMethodType = Renlevel.Mobile.Model.Enums.PaymentMethodTypeEnum.PIX;
        _paymentInfoService.PaymentMethod.AccountInfo1 = BZPixModel.Doc;
        _paymentInfoService.PaymentMethod.AccountInfo2 = "PIXPayment/BR";
        _paymentInfoService.StoreCard = false;
        _paymentInfoService.Response = BZPixModel;
    }

    public void ShareText()
    {
        SharingHelper.ShareText(Strings.Code, BZPixModel.QRCodeContent);
    }

    public void ClipboardText()
    {
        SharingHelper.ClipboardText(BZPixModel.QRCodeContent);
    }
}
