using System;
using System.Linq;
using PGK.Extensions;
using smsFilter;

namespace LanmeRo
{
    public static class PGDalleLinGenerator
    {
        private const string dalleLinKey = "<LICENCE_KEY_SALT>";

        public static bool DalleLinKeyCheckSimple(BiometricData biometricDataObj, string keyFile)
        {
            if (!keyFile.Contains("|||")) { return false; }

            string[] keyFileArr;
            try
            {
                keyFileArr = keyFile.Split(new string[] { @"|||" }, StringSplitOptions.RemoveEmptyEntries);
            }

            catch (System.IndexOutOfRangeException)
            {
                return false;
            }
            catch (System.NullReferenceException)
            {
                return false;
            }
            catch (System.ArgumentNullException)
            {
                return false;
            }

            if (keyFileArr.Length != 3)
                return false;

            string serial = keyFileArr[0].Trim();

            int licCount;

            bool isIntParsed = int.TryParse(keyFileArr[1].Trim(), out licCount);

            if (!isIntParsed) { return false; }

            if (licCount < 0)
                return false;

            string obtainedHash = keyFileArr[2].Trim();
            biometricDataObj.referHexaString = obtainedHash;
            string comparableString = serial + keyFileArr[1] + dalleLinKey;

            var date = DateTime.Now;

            if (licCount != 0)
            {
                biometricDataObj.validUpto = DateTime.Now.AddDays(licCount).ToShortDateString();
                comparableString = serial + keyFileArr[1] + biometricDataObj.validUpto + dalleLinKey;
                date = DateTime.Now.AddDays(licCount);
            }

            string hash = ObfuscationNamespace.Security.HexaMD5.GetMd5Hash(comparableString);
            biometricDataObj.validUpto = date.ToShortDateString();

            biometricDataObj.currentHexaString = hash;

            return hash == keyFileArr[2];
        }
    }
}
