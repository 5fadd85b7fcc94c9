using GarlaDex;
using Xunit;

namespace Game.Tests
{
    // S3 GarlaDex mini SDK: request signatures are MD5 digests of the content.
    public class MiniSdkTests
    {
        [Fact]
        public void Md5_GivesTheDigestInItsThreeForms()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", MarSDKMD5.EncryptMD5_32("abc"));
            Assert.Equal("3CD24FB0D6963F7D", MarSDKMD5.EncryptMD5_16("abc"));
            Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", MarSDKMD5.EncryptMD5_64("abc"));
        }
    }
}
