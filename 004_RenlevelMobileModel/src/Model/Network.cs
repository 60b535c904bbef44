namespace Renlevel.Mobile.Model.Model
{
    /// <summary>
    /// Provider network; Id takes the NetworkEnum values.
    /// </summary>
    public class Network : BaseModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
