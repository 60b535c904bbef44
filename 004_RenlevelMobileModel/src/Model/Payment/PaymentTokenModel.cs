/*
 * Stores a saved payment token with its account fields and derives display values from them.
 * PaymentMethod and PaymentMethodCountry split AccountInfo2 on slashes, and ExpirationDate parses
 * AccountInfo3 as a month-year pair. CardNumber strips asterisks from AccountInfo1, or takes the
 * token's last four characters when AccountInfo1 is null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Renlevel.Mobile.Model.Model.Payment
{
    public class PaymentTokenModel : BaseModel
    {
        public int Id { get; set; }
        public int PaymentMethodId { get; set; }
        public string Token { get; set; }
        public string AccountName { get; set; }
        public string AccountInfo1 { get; set; }
        public string AccountInfo2 { get; set; }
        public string AccountInfo3 { get; set; }
        public Dictionary<string, string> ExtraInfo { get; set; }
        public string CVV { get; set; }
        public string CheckNumber { get; set; }

        /// <summary>
        /// Takes the first non-empty slash part in upper case: "visa/US" gives "VISA", and "/" or
        /// an empty string gives string.Empty.
        /// </summary>
        public string PaymentMethod
        {
            get
            {
                if (AccountInfo2.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries).Length == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return AccountInfo2.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries)[0].ToUpperInvariant();
                }
            }
        }

        /// <summary>
        /// Returns the second non-empty part as typed: "visa/US" gives "US", while "visa" alone
        /// gives string.Empty.
        /// </summary>
        public string PaymentMethodCountry
        {
            get
            {
                if (AccountInfo2.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries).Length > 1)
                {
                    return AccountInfo2.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries)[1];
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public DateTime ExpirationDate
        {
            get
            {
                // Null or empty yields DateTime.MinValue. Otherwise ParseExact needs exactly a
                // two-digit month and two-digit year, sets the day to 1, and throws a
                // FormatException on any other shape.
                if (string.IsNullOrEmpty(AccountInfo3))
                {
                    return DateTime.MinValue;
                }
                else
                {
                    return DateTime.ParseExact(AccountInfo3, "MMyy", CultureInfo.InvariantCulture);
                }
            }
        }

        public string CardNumber
        {
            get
            {
                if (string.IsNullOrEmpty(AccountInfo1) && string.IsNullOrEmpty(Token))
                {
                    return string.Empty;
                }
                else
                {
                    // The ?? falls back to the token only when AccountInfo1 is null. A token
                    // ending "1234" gives "1234", and "**** 1234" becomes "1234" once asterisks
                    // are removed and spaces trimmed. An empty but non-null AccountInfo1 gives an
                    // empty result.
                    return Regex.Replace(AccountInfo1 ?? this.Token.Substring(this.Token.Length - 4), @"\*", "").Trim();
                }
            }
        }

        /// <summary>
        /// ExtraInfo starts as an empty dictionary, so entries can be added at once.
        /// </summary>
        public PaymentTokenModel()
        {
            ExtraInfo = new Dictionary<string, string>();
        }
    }
}
