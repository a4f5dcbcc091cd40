using System.IO;

namespace belmelio.utils.Converters
{
    public interface IBinarySerializable
    {
        //serializes an object
        void SaveToStream(Stream stream, IBinaryConverter converter);

        //deserializes an object
        void LoadFromStream(Stream stream, IBinaryConverter converter);
    }
}
