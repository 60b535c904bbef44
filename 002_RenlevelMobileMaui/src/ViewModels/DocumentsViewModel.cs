/*
 * Lists the documents of the account's policy and opens one of them. LoadDocumentInfo fills the
 * bindable list by policy number. OpenDocument fetches one document's detail by id and keeps
 * IsBusy set while it runs. ViewDocument opens a URL built from UrlConstants with the document id
 * as a query parameter.
 */
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.MauiCore.Utility;

namespace Renlevel.Mobile.Maui.ViewModels;

public class DocumentsViewModel : BaseViewModel
{
    private readonly IPolicyDataService _policyDataService;
    private readonly UrlConstants _urlConstants;

    public DocumentsViewModel(IDialogService dialogService, IPolicyDataService policyDataService,
        IAccountInfoService accountInfoService, IOrientationService orientationService, IServiceProvider serviceProvider)
        : base(dialogService, accountInfoService, orientationService, serviceProvider)
    {
        _policyDataService = policyDataService;
        // The URL helper is built from the same account info service, so its URLs come from that
        // account data.
        _urlConstants = new UrlConstants(accountInfoService);
    }


    #region Observable

    private ObservableCollection<DocumentDetail> _documentDetails;

    public ObservableCollection<DocumentDetail> DocumentDetails
    {
        get { return _documentDetails; }
        set { _documentDetails = value; OnPropertyChanged(nameof(DocumentDetails)); }
    }

    #endregion

    public async Task LoadDocumentInfo()
    {
        try
        {
            IsBusy = true;

            // Queried by policy number, not by policy id.
            var docs = await _policyDataService.GetPolicyDocuments(AccountInfoService.PolicyNumber);

            DocumentDetails = new ObservableCollection<DocumentDetail>(docs);

            IsBusy = false;
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetInnerMostException().Message);
            IsBusy = false;
            throw;
        }
    }

    public async Task OpenDocument(DocumentDetail selected)
    {
        try
        {
            IsBusy = true;

            // The fetch is keyed by DocumentId. A failure is logged, IsBusy is reset and the
            // exception is rethrown.
            var content = await _policyDataService.GetPolicyDocumentDetail(selected.DocumentId);

            IsBusy = false;
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetInnerMostException().Message);
            IsBusy = false;
            throw;
        }

    }

    public void ViewDocument(DocumentDetail selected)
    {
        // For document id 15 the URL ends in "?documentId=15". The launch task is not awaited, so
        // this returns at once and launch failures do not reach the caller.
        Launcher.OpenAsync(new Uri($"{_urlConstants.ViewPolicyDocumentUrl}?documentId={selected.DocumentId}"));
    }
}
