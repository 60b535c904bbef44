/*
 * Temporary file for a claim draft: the bytes, a file name, a GUID string, and nullable ids for
 * the draft and the file type.
 */
using System;

namespace Renlevel.Mobile.Model.Model
{
    public class ClaimFileTemp : BaseModel
    {
        public Int32? ClaimDetailTempId { get; set; }
        public String Guid { get; set; }
        public Int32? ClaimFileTypeId { get; set; }
        public byte[] File { get; set; }
        public String FileName { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
