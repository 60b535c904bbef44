/*
 * Defines three plain payloads for card, check and address data. Their property names are
 * lowercase and underscore-separated, and they have no rename attributes, so if the objects are
 * serialized the names themselves become the keys. Every value is a string, including numbers and
 * dates.
 */
namespace Renlevel.Mobile.Model.Model.Payment
{
    public class FDCreditCard
    {
        public string type { get; set; }
        public string cardholder_name { get; set; }
        public string card_number { get; set; }
        public string exp_date { get; set; }
        public string cvv { get; set; }
    }
    /// <summary>
    /// Groups check, account and customer-identification fields. The two date fields at the end are
    /// digit strings rather than DateTime values.
    /// </summary>
    public class FDTeleCheck
    {
        public string check_number { get; set; }
        public string check_type { get; set; }
        public string routing_number { get; set; }
        public string account_number { get; set; }
        public string accountholder_name { get; set; }
        public string customer_id_type { get; set; }
        public string customer_id_number { get; set; }
        public string client_email { get; set; }
        public string gift_card_amount { get; set; }
        public string vip { get; set; }
        public string clerk_id { get; set; }
        public string device_id { get; set; }
        public string release_type { get; set; }
        public string registration_number { get; set; }
        public string registration_date { get; set; } // "20190630"
        public string date_of_birth { get; set; } // "19901210"
    }
    public class FDAddress
    {
        public string street { get; set; }
        public string city { get; set; }
        public string state_province { get; set; }
        public string zip_postal_code { get; set; }
        public string country { get; set; }
    }


}
