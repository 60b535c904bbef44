/*
 * Identifies a card issuer from a card number with named-group regular expressions, checks the
 * number's Luhn checksum, and maps an issuer to a logo file name or a display name. GetIssuer
 * needs a complete, well-formed number, while GetIssuerByStart looks only at the first four
 * digits. The logo lookup by string matches enum names case-insensitively, so it relies on the
 * enum's declaration order.
 */
using System;
using System.Text.RegularExpressions;

namespace Renlevel.Mobile.Maui.Helpers
{
    public class CreditCard
    {
        //Check the full number
        static string CardFullRegex = @"^(?:(?<Visa>4\d{3})|(?<MasterCard>5[1-5]\d{2})|(?<Discover>6011)|(?<DinersClub>(?:3[68]\d{2})|(?:30[0-5]\d))|(?<AmericanExpress>3[47]\d{2}))([ -]?)(?(DinersClub)(?:\d{6}\1\d{4})|(?(AmericanExpress)(?:\d{6}\1\d{5})|(?:\d{4}\1\d{4}\1\d{4})))$";
        
        //Check just the start of a card number
        static string CardStartRegex = @"^(?:(?<Visa>4\d{3})|(?<MasterCard>5[1-5]\d{2})|(?<Discover>6011)|(?<DinersClub>(?:3[68]\d{2})|(?:30[0-5]\d))|(?<AmericanExpress>3[47]\d{2}))$";

        /// <summary>
        /// Members have no explicit values, so they run from 0 in declaration order;
        /// GetCreditCardLogo(string) casts a name index back to the enum and depends on this.
        /// </summary>
        public enum CreditCardIssuer
        {
            Unknown_CC, AmericanExpress, Visa, MasterCard, Discover, DinersClub, Jcb, Online
        }

        /// <summary>
        /// The pattern's single unnamed group captures the separator (space, dash or nothing) and
        /// the backreference forces it to repeat, so "4111-1111-1111-1111" gives Visa while "4111
        /// 1111-1111 1111" gives Unknown_CC. Diners Club needs 14 digits, American Express 15 and
        /// the rest 16.
        /// </summary>
        public static CreditCardIssuer GetIssuer(string creditCardNumber)
        {
            CreditCard.CreditCardIssuer result = CreditCard.CreditCardIssuer.Unknown_CC;
            try
            {
                var regex = new Regex(CardFullRegex);
                var groups = regex.Match(creditCardNumber).Groups;
                // The prefix alternatives cannot overlap, so at most one named group succeeds and
                // the order of these checks does not change the result.
                if (groups[CreditCard.CreditCardIssuer.AmericanExpress.ToString()].Success)
                {
                    result = CreditCard.CreditCardIssuer.AmericanExpress;
                }
                else if (groups[CreditCard.CreditCardIssuer.MasterCard.ToString()].Success)
                {
                    result = CreditCard.CreditCardIssuer.MasterCard;
                }
                else if (groups[CreditCard.CreditCardIssuer.Visa.ToString()].Success)
                {
                    result = CreditCard.CreditCardIssuer.Visa;
                }
                else if (groups[CreditCard.CreditCardIssuer.Discover.ToString()].Success)
                {
                    result = CreditCard.CreditCardIssuer.Discover;
                }
                else if (groups[CreditCard.CreditCardIssuer.DinersClub.ToString()].Success)
                {
                    result = CreditCard.CreditCardIssuer.DinersClub;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// The pattern is anchored at both ends, so it matches exactly four characters: "3712"
        /// gives AmericanExpress, while "37" or "41111" give Unknown_CC.
        /// </summary>
        public static CreditCardIssuer GetIssuerByStart(string creditCardNumber)
        {
            CreditCard.CreditCardIssuer result = CreditCard.CreditCardIssuer.Unknown_CC;
            try
            {
                var regex = new Regex(CardStartRegex);
                var groups = regex.Match(creditCardNumber).Groups;
                if (groups[CreditCard.CreditCardIssuer.AmericanExpress.ToString()].Success)
                {
                    result = CreditCard.CreditCardIssuer.AmericanExpress;
                }
                else if (groups[CreditCard.CreditCardIssuer.Visa.ToString()].Success)
                {
                    result = CreditCard.CreditCardIssuer.Visa;
                }
                else if (groups[CreditCard.CreditCardIssuer.MasterCard.ToString()].Success)
                {
                    result = CreditCard.CreditCardIssuer.MasterCard;
                }
                else if (groups[CreditCard.CreditCardIssuer.Discover.ToString()].Success)
                {
                    result = CreditCard.CreditCardIssuer.Discover;
                }
                else if (groups[CreditCard.CreditCardIssuer.DinersClub.ToString()].Success)
                {
                    result = CreditCard.CreditCardIssuer.DinersClub;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// Only spaces and dashes are removed; any other non-digit makes int.Parse throw
        /// FormatException.
        /// </summary>
        public static bool PassesLuhnTest(string cardNumber)
        {
            cardNumber = cardNumber.Replace("-", "").Replace(" ", "");

            int[] cardArray = new int[cardNumber.Length];

            //Get the card into an array, since we need to work on each digit individually
            for (int i = 0; i < cardNumber.Length; i++)
            {
                cardArray[i] = int.Parse(cardNumber.Substring(i, 1));
            }

            int total = 0;
            // The rightmost digit is never doubled, and every second digit to its left is.
            bool doubleUp = false;
            // Start at the end and work backwards
            for (int i = cardArray.Length - 1; i >= 0; i--)
            {
                int number = cardArray[i];

                // Check if we need to double this number
                if (doubleUp)
                {
                    // (If so, double it)
                    number *= 2;

                    // (If this makes it 2 digits, add them together)
                    if (number > 9)
                    {
                        // Subtracting 9 gives the same value as adding the two digits: 7 doubled
                        // is 14, and 1 + 4 = 5 = 14 - 9.
                        number -= 9;
                    }
                }

                // Add to the total
                total += number;

                // Flip the boolean
                doubleUp = !doubleUp;
            }

            // If the last value mod 10 is 0, the card is probably good.
            return total % 10 == 0;
        }

        /// <summary>
        /// Jcb and Online fall to the default and return null, while Unknown_CC has its own image.
        /// </summary>
        public static string GetCreditCardLogo(CreditCardIssuer issuer)
        {
            switch (issuer)
            {
                case (CreditCardIssuer.Unknown_CC): return "unknown_cc.png";
                case (CreditCardIssuer.AmericanExpress): return "amex.png";
                case (CreditCardIssuer.Visa): return "visa.png";
                case (CreditCardIssuer.MasterCard): return "mastercard.png";
                case (CreditCardIssuer.Discover): return "discover.png";
                case (CreditCardIssuer.DinersClub): return "dinersclub.png";
                default: return null;
            }
        }

        /// <summary>
        /// Matching ignores case, for example "visa" finds index 2, which casts to Visa and gives
        /// "visa.png". A name that matches nothing keeps Unknown_CC and gives "unknown_cc.png".
        /// </summary>
        public static string GetCreditCardLogo(string issuerString)
        {
            CreditCardIssuer issuerEnum = CreditCardIssuer.Unknown_CC;
            // Enum.GetNames returns the names in value order, so the index found equals the
            // member's numeric value.
            int issuerIndex = Array.FindIndex(Enum.GetNames(typeof(CreditCardIssuer)), name => string.Equals(name, issuerString, StringComparison.OrdinalIgnoreCase));
            if (issuerIndex >= 0)
            {
                issuerEnum = (CreditCardIssuer)issuerIndex;
            }
            return GetCreditCardLogo(issuerEnum);
        }

        /// <summary>
        /// Returns the issuer's display name for the payment side; Online and Unknown_CC give an
        /// empty string.
        /// </summary>
        public static string GetFirstDataIssuer(CreditCardIssuer issuer)
        {
            var issuerWallet = string.Empty;
            switch (issuer)
            {
                case (CreditCardIssuer.Unknown_CC): issuerWallet = string.Empty; break;
                case (CreditCardIssuer.AmericanExpress): issuerWallet = "American Express"; break;
                case (CreditCardIssuer.Visa): issuerWallet = "Visa"; break;
                case (CreditCardIssuer.MasterCard): issuerWallet = "Mastercard"; break;
                case (CreditCardIssuer.Discover): issuerWallet = "Discover"; break;
                case (CreditCardIssuer.DinersClub): issuerWallet = "Diners Club"; break;
                case (CreditCardIssuer.Jcb): issuerWallet = "JCB"; break;
            }
            return issuerWallet;
        }
    }
}
