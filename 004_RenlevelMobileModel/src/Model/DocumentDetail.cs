/*
 * Document record with an id, a type and a creation date, plus a display string for the date.
 */
using System;

namespace Renlevel.Mobile.Model.Model
{
    public class DocumentDetail : BaseModel
    {
        public int DocumentId { get; set; }
        public string DocumentType { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// An unset date (DateTime.MinValue) shows as "-"; any other date uses the current
        /// culture's short date pattern.
        /// </summary>
        public string CreatedDateString => CreatedDate != DateTime.MinValue ? CreatedDate.ToString("d") : "-";
    }
}
