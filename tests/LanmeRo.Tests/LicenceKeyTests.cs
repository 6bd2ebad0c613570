/*
 * Checks that both licence-key checks, the static DalleLinKeyCheckSimple and
 * smsfunctions.DalleLinKeyCheck, return false for malformed keys and for keys whose hash does not
 * match. It also checks that a failed check still leaves both the key's hash and the computed hash
 * in BiometricData.
 */
using LanmeRo;
using smsFilter;
using Xunit;

namespace LanmeRo.Tests
{
    public class LicenceKeyTests
    {
        [Theory]
        [InlineData("serial-0-hash")]
        [InlineData("serial|||0")]
        [InlineData("serial|||-1|||0123456789abcdef0123456789abcdef")]
        [InlineData("serial|||0|||0123456789abcdef0123456789abcdef")]
        [InlineData("serial|||30|||0123456789abcdef0123456789abcdef")]
        public void MalformedAndWrongKeysAreRefused(string key)
        {
            Assert.False(PGDalleLinGenerator.DalleLinKeyCheckSimple(new BiometricData(), key));
            // smsfunctions is built on an in-memory SQLite connection string, so this case needs
            // no database file.
            Assert.False(new smsfunctions("data source=:memory:").DalleLinKeyCheck(key));
        }

        [Fact]
        public void WrongHashLeavesBothHashesInBiometricData()
        {
            var data = new BiometricData();

            Assert.False(PGDalleLinGenerator.DalleLinKeyCheckSimple(data, "serial|||0|||0123456789abcdef0123456789abcdef"));

            // The key's last 32-digit field is what lands in referHexaString, and the computed
            // hash has the 32 lowercase hex digits that GetMd5Hash produces.
            Assert.Equal("0123456789abcdef0123456789abcdef", data.referHexaString);
            Assert.Matches("^[0-9a-f]{32}$", data.currentHexaString);
            Assert.NotEqual(data.referHexaString, data.currentHexaString);
        }
    }
}
