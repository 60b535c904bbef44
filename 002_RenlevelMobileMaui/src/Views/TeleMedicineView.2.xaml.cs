using Renlevel.Mobile.Maui.Helpers;
using Renlevel.Mobile.Maui.ViewModels;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.Maui.Views
{
    public partial class TeleMedicineView
    {
        private readonly TeleMedicineViewModel _viewModel;
        public TeleMedicineView()
        {
            try
            {
                InitializeComponent();
                // The view model comes from the XAML locator binding, so InitializeComponent must
                // run first.
                _viewModel = (TeleMedicineViewModel)BindingContext;
                _viewModel.Navigation = Navigation;
                _viewModel.Page = this;
            }
            catch (Exception ex)
            {
                _ = ex.GetInnerMostException().Message;
                throw;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so members reload each time the page is shown.
            await _viewModel.LoadMembers();
        }

        private async void MembersLv_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var member = MembersLv.SelectedItem as MemberDetail;
            // Clearing the selection fires ItemSelected again with a null item; the null check
            // below swallows that second call. Clearing also lets the same member be tapped twice
            // in a row.
            MembersLv.SelectedItem = null;
            if (member == null)
                return;

            await _viewModel.GetTeleMedicineUrl(member);
        }
    }
}
