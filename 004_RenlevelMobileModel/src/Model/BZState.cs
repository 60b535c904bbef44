/*
 * Plain state record with id, name and initials; BZStateResponse holds a list of these.
 */
namespace Renlevel.Mobile.Model.Model
{
    public class BZState
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Initials { get; set; }
    }
}
