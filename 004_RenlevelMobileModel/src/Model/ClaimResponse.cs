/*
 * Result of a claim call: an HTTP status code, its description, an untyped payload object and the
 * submission number.
 */
using System.Net;

namespace Renlevel.Mobile.Model.Model
{
    public class ClaimResponse : BaseModel
    {
        public HttpStatusCode Status { get; set; }

        public string StatusDescription { get; set; }

        public object DataResponse { get; set; }

        public string SubmissionNumber { get; set; }
    }
}
