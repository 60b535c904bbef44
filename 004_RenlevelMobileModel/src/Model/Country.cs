namespace Renlevel.Mobile.Model.Model
{
    /// <summary>
    /// Country as listed by the claim and centers-of-excellence lookups.
    /// </summary>
    public class Country : BaseModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
