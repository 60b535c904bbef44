/*
 * Holds a single permission string for a security claim.
 */
namespace Renlevel.Mobile.Model.Model
{
   public class SecurityClaim
    {
        public string Permission { get; set; }
    }
}
