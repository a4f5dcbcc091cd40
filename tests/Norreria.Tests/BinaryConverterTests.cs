using System;
using System.IO;
using belmelio.utils.Converters;
using Xunit;

namespace Norreria.Tests
{
    /// <summary>
    /// The converter under every message: a value that its field cannot hold is refused, not written wrong.
    /// </summary>
    public class BinaryConverterTests
    {
        private readonly BinaryConverter converter = new BinaryConverter();

        [Fact]
        public void ValuesTooLargeForTheirFieldAreRefused()
        {
            var stream = new MemoryStream();
            converter.PutIntArch(stream, -((1 << 29) - 1));
            converter.PutShortString(stream, new string('a', 254));
            stream.Position = 0;
            Assert.Equal(-((1 << 29) - 1), converter.GetIntArch(stream));
            Assert.Equal(254, converter.GetShortString(stream).Length);

            Assert.Throws<OverflowException>(() => converter.PutIntArch(new MemoryStream(), 1 << 29));
            Assert.Throws<OverflowException>(() => converter.PutIntArch(new MemoryStream(), int.MinValue));
            Assert.Throws<ArgumentOutOfRangeException>(() => converter.PutShortString(new MemoryStream(), new string('a', 255)));
        }
    }
}
