/*
 * Result of a telemedicine request: a URL and an integer response code.
 */
namespace Renlevel.Mobile.Model.Model
{
    public class TeleMedicineResult
    {
        public string Url { get; set; }
        public int Response { get; set; }
    }
}
