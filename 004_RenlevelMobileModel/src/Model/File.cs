/*
 * A file as name, path and temp id, with its content held as a Stream, as raw bytes or as an
 * untyped image source.
 */
using System.IO;

namespace Renlevel.Mobile.Model.Model
{
    public class File
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public int TempId { get; set; }

        public Stream Stream { get; set; }

        public byte[] Bytes { get; set; }

        public object ImageSource { get; set; }
    }
}
