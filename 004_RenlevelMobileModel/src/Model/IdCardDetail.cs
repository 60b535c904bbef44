/*
 * ID card data for one member; a data-contract serializer writes only the [DataMember] members, so
 * the three computed properties are left out.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Renlevel.Mobile.Model.Model
{
    [DataContract]
    public class IdCardDetail :BaseModel
    {
        [DataMember]
        public int MemberId { get; set; }

        [DataMember]
        public string MemberName { get; set; }

        [DataMember]
        public ObservableCollection<IdCardImage> Images { get; set; }

        /// <summary>
        /// FirstImage, FirstId and FirstName each read the first image; First() throws
        /// InvalidOperationException when Images is empty and ArgumentNullException when it is
        /// null.
        /// </summary>
        public byte[] FirstImage => this.Images.First().ImageBytes;
        public Guid FirstId => this.Images.First().Id;

        public string FirstName => this.Images.First().Name;
    }
}
