/*
 * One ID card image: id, bytes, name and a DocumentTypeEnum card type, all marked [DataMember] so
 * a data-contract serializer includes each of them.
 */
using Renlevel.Mobile.Model.Enums;
using System;
using System.Runtime.Serialization;

namespace Renlevel.Mobile.Model.Model
{
    [DataContract]
    public class IdCardImage :BaseModel
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public byte[] ImageBytes { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DocumentTypeEnum CardType { get; set; }
    }
}
