/*
 * Checks that the Md5 helper's output is upper-case hex that turns back into the input under the
 * same key. It also checks that RSARegister writes one public-key line and one private-key line,
 * both in the .NET RSA XML form.
 */
using System.IO;
using ColorBall;
using Cryptography;
using Xunit;

namespace Kaleiball.Tests
{
    public class CryptographyTests
    {
        [Fact]
        public void Md5DecryptGivesTheNameBack()
        {
            string code = Md5.MD5Encrypt("player one", "abcdefgh");

            // The encoded text must contain only the digits 0-9 and the letters A-F.
            Assert.Matches("^[0-9A-F]+$", code);
            Assert.Equal("player one", Md5.MD5Decrypt(code, "abcdefgh"));
        }

        [Fact]
        public void RsaRegisterSavesAPublicAndAPrivateKeyLine()
        {
            string file = Path.GetTempFileName();
            new RSARegister().saveKeyToFile(file);
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);

            Assert.Equal(2, lines.Length);
            Assert.StartsWith("public key = <RSAKeyValue><Modulus>", lines[0]);
            // In the RSA XML form, <D> is the private exponent, so it must appear only on the
            // private line.
            Assert.DoesNotContain("<D>", lines[0]);
            Assert.StartsWith("private key = <RSAKeyValue><Modulus>", lines[1]);
            Assert.Contains("<D>", lines[1]);
        }
    }
}
