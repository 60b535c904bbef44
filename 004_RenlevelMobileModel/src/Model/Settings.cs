/*
 * Settings holder whose only value is the selected currency.
 */
namespace Renlevel.Mobile.Model.Model
{
    public class Settings
    {
        public Currency SelectedCurrency { get; set; }
    }
}
