/*
 * Plain country record with id, name and code, with no JsonProperty attributes binding it to
 * specific keys.
 */
namespace Renlevel.Mobile.Model.Model
{
    public class BZCountry
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
