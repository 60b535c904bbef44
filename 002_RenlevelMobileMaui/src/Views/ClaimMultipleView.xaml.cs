/*
 * Drives a claim page that gathers invoice and medical-record files for one member and then saves
 * them. The constructor takes a ClaimTemp, takes the view model from the XAML binding context,
 * resets it and hides every optional section. Each time the page appears, it loads members if none
 * are held, preselects the member whose id matches the claim and shows the file sections for file
 * types already attached. Choosing a member writes its id into the claim and fetches a default
 * payment method to decide which bank section shows. The remaining handlers open a media screen
 * per file type, remove all files of one type, or save once the files validate and a member is
 * chosen.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.Localization;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views
{
    public partial class ClaimMultipleView : ContentPage
    {
        /// <summary>
        /// Every handler reads and writes page state through this instance, so it must be set
        /// before any event fires.
        /// </summary>
        private readonly ClaimMultipleViewModel _viewModel;
        public ClaimMultipleView(ClaimTemp claimTemp)
        {
            try
            {
                InitializeComponent();

                // InitializeComponent has to run first, because this cast depends on the XAML
                // having assigned a ClaimMultipleViewModel as BindingContext.
                _viewModel = (ClaimMultipleViewModel)BindingContext;

                // The file buttons later push pages through this Navigation reference, and they do
                // nothing while it is null.
                _viewModel.Navigation = Navigation;
                _viewModel.Page = this;

                // CleanData runs before the claim is assigned, so the reset cannot touch the
                // ClaimTemp passed in.
                _viewModel.CleanData();
                _viewModel.ClaimTemp = claimTemp;

                InitVisual();
            }
            catch (Exception ex)
            {
                // The alert is not awaited and the exception is rethrown, so construction still
                // fails. Without an inner exception, the text simply ends in "; ".
                DisplayAlert("Error", ex.Message + "; " + ex.InnerException?.Message, "OK");
                throw;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                _viewModel.IsBusy = true;

                // Members load only while the list is empty, so appearing again, for example after
                // returning from the media screen, reuses the loaded list.
                if (!_viewModel.Members.Any())
                {
                    await _viewModel.LoadMembers();
                }

                MembersPicker.ItemsSource = _viewModel.Members;
                // If no member matches the claim's MemberId, SelectedItem is null and the next
                // line falls back to an empty MemberDetail, so SelectedMembersPicker is never left
                // null.
                MembersPicker.SelectedItem = _viewModel.Members.FirstOrDefault(m => m.MemberId == _viewModel.ClaimTemp.MemberId);
                _viewModel.SelectedMembersPicker = MembersPicker.SelectedItem as MemberDetail ?? new MemberDetail();

                // Sections are only ever shown here, never hidden. Hiding is left to InitVisual
                // and the remove handlers.
                if (_viewModel.Files.Any(f => f.ClaimFileTypeId.GetValueOrDefault() == (int)ClaimFileTypeEnum.Bill))
                {
                    InvoiceFileStack.IsVisible = true;
                }
                if (_viewModel.Files.Any(f => f.ClaimFileTypeId.GetValueOrDefault() == (int)ClaimFileTypeEnum.MedicalRecord))
                {
                    MedicalRecordFileStack.IsVisible = true;
                }

                // IsBusy is cleared on both the success path and the error path, so a failed load
                // does not leave the page busy.
                _viewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                _viewModel.IsBusy = false;
            }
        }

        private async void MembersPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A null selection, or any item that is not a MemberDetail, leaves the claim and
                // the bank sections unchanged.
                if (MembersPicker.SelectedItem is not MemberDetail) { return; }

                _viewModel.SelectedMembersPicker = (MemberDetail)MembersPicker.SelectedItem;
                _viewModel.ClaimTemp.MemberId = _viewModel.SelectedMembersPicker.MemberId;

                // A member id of 0 or less skips the payment lookup, so both bank sections keep
                // their previous visibility.
                if (_viewModel.SelectedMembersPicker?.MemberId > 0)
                {
                    await _viewModel.GetDefaultPaymentMethod();

                    // A null default payment method, or an id of 0 or less, shows the no-bank
                    // section. A positive id shows the bank details instead.
                    if (_viewModel.DefaultPaymentMethod?.PaymentMethodId > 0)
                    {
                        NoBankInformationStack.IsVisible = false;
                        BankInformationStack.IsVisible = true;
                    }
                    else
                    {
                        NoBankInformationStack.IsVisible = true;
                        BankInformationStack.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Copies the checkbox state into IsApplyToPremium. Both branches clear IsBusy, so it ends
        /// up false whatever the state.
        /// </summary>
        private void ApplyToPremium_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            _viewModel.IsBusy = true;

            if (ApplyToPremium.IsChecked)
            {
                _viewModel.IsApplyToPremium = true;
                _viewModel.IsBusy = false;
            }
            else
            {
                _viewModel.IsApplyToPremium = false;
                _viewModel.IsBusy = false;
            }
        }

        #region "InvoicesStack"

        private async void InvoicesBtn_Clicked(object sender, EventArgs e)
        {
            try
            {               
                // The media screen opens only while no Bill file is attached. Once one exists, the
                // button does nothing until the bills are removed.
                if (_viewModel.Files.All(f => f.ClaimFileTypeId.GetValueOrDefault() != (int)ClaimFileTypeEnum.Bill) && _viewModel.Navigation is not null)
                {
                    try
                    {
                        await _viewModel.Navigation.PushAsync(new MediaFileManageView(_viewModel.BillTitle, 10), true);
                    }
                    catch (Exception ex)
                    {
                        // Navigation failures are shown here and swallowed. Only errors outside
                        // the push reach the outer catch, which rethrows them.
                        await DisplayAlert("Error", ex.Message + "; " + ex.InnerException?.Message, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                throw;
            }
        }

        /// <summary>
        /// Each Bill file is first removed through RemoveClaimFileTemp by its Guid, and then
        /// dropped from the local Files list. The button stays disabled if any step throws, because
        /// it is re-enabled only on success.
        /// </summary>
        private async void InvoicesRemoveFileBtn_Tapped(object sender, TappedEventArgs e)
        {
            try
            {
                InvoicesRemoveFileBtn.IsEnabled = false;

                foreach (ClaimFileTemp file in _viewModel.Files.Where(file => file.ClaimFileTypeId.GetValueOrDefault() == (int)ClaimFileTypeEnum.Bill))
                {
                    await _viewModel.RemoveClaimFileTemp(file.Guid);
                }

                _viewModel.Files.RemoveAll(f => f.ClaimFileTypeId.GetValueOrDefault() == (int)ClaimFileTypeEnum.Bill);

                InvoicesRemoveFileBtn.IsEnabled = true;
                InvoiceFileStack.IsVisible = false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                throw;
            }
        }

        #endregion

        #region "MedicalRecordStack"

        private async void MedicalRecordBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (_viewModel.Files.All(f => f.ClaimFileTypeId.GetValueOrDefault() != (int)ClaimFileTypeEnum.MedicalRecord) && _viewModel.Navigation is not null)
                {
                    try
                    {
                        // Same flow as the invoice button, but gated on the absence of
                        // MedicalRecord files and titled with MedicalRecordTitle.
                        await _viewModel.Navigation.PushAsync(new MediaFileManageView(_viewModel.MedicalRecordTitle, 10), true);
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Error", ex.Message + "; " + ex.InnerException?.Message, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                throw;
            }
        }

        /// <summary>
        /// Mirrors the invoice removal for MedicalRecord files, hiding the medical-record section
        /// only after every removal succeeds.
        /// </summary>
        private async void MedicalRecordRemoveFileBtn_Tapped(object sender, TappedEventArgs e)
        {
            try
            {
                MedicalRecordRemoveFileBtn.IsEnabled = false;

                foreach (ClaimFileTemp file in _viewModel.Files.Where(file => file.ClaimFileTypeId.GetValueOrDefault() == (int)ClaimFileTypeEnum.MedicalRecord))
                {
                    await _viewModel.RemoveClaimFileTemp(file.Guid);
                }

                _viewModel.Files.RemoveAll(f => f.ClaimFileTypeId.GetValueOrDefault() == (int)ClaimFileTypeEnum.MedicalRecord);

                MedicalRecordRemoveFileBtn.IsEnabled = true;
                MedicalRecordFileStack.IsVisible = false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                throw;
            }
        }

        #endregion

        private async void SaveClaimBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                _viewModel.IsBusy = true;

                // Saving needs at least one file, files that pass ValidateFiles, and then a member
                // id above 0. Either failure shows the same RequiredFields message without
                // awaiting it.
                if (_viewModel.Files.Any() && _viewModel.ValidateFiles())
                {
                    if (_viewModel.SelectedMembersPicker?.MemberId > 0)
                    {
                        await _viewModel.SaveClaimMultiple();
                    }
                    else
                    {
                        _ = DisplayAlert(Strings.Message, Strings.RequiredFields, Strings.Ok);
                    }
                }
                else
                {
                    _ = DisplayAlert(Strings.Message, Strings.RequiredFields, Strings.Ok);
                }

                _viewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
                _viewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Called from the constructor, so all four sections start hidden until OnAppearing or a
        /// member selection reveals them.
        /// </summary>
        private void InitVisual()
        {
            InvoiceFileStack.IsVisible = false;
            MedicalRecordFileStack.IsVisible = false;
            BankInformationStack.IsVisible = false;
            NoBankInformationStack.IsVisible = false;
        }

    }
}
