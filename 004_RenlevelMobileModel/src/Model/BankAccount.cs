/*
 * Bank account record tying an account number and beneficiary to numeric bank, entity and
 * account-type ids.
 */
using System;
namespace Renlevel.Mobile.Model.Model
{
    public class BankAccount : BaseModel
    {
        public Int32 BankAccountId { get; set;}
        public Int32 BankId { get; set;}
        public Int32 EntityId { get; set;}
        public Int32 BankAccountTypeId { get; set;}
        public String Beneficiary { get; set;}
        public String AccountNumber { get; set;}
    }
}
