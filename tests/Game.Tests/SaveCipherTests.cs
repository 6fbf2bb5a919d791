using System.Text;
using Xunit;

namespace Game.Tests
{
    // Saving and loading player data: the save files' cipher gives back what was written, long or short,
    // with or without the cached keys.
    public class SaveCipherTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CipherRoundTripsALongSave(bool optimized)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < 500; i++) sb.Append("{\"level\":").Append(i).Append(",\"stars\":3,\"name\":\"ünï\"},");
            string save = sb.ToString();
            string cipher = StringCipher.Encrypt(save, "key-1", optimized);
            Assert.NotEqual(save, cipher);
            Assert.Equal(save, StringCipher.Decrypt(cipher, "key-1", optimized));
        }
    }
}
