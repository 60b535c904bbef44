namespace Renlevel.Mobile.Model.Model
{
    /// <summary>
    /// Contact details of the policy's agent.
    /// </summary>
    public class AgentDetail : BaseModel
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
