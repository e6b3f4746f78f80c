/*
 * Reads licences from JSON, checks their RSA signature against an embedded public key, and checks
 * their expiry date. The JSON is read as a dictionary of licences, and only the first entry's
 * value is returned. VerifyLicence rebuilds the signed text with LicInfo2String, hashes it with
 * SHA-256 and verifies the Base64 Signature against it. IsLicenceDateValid compares Date with the
 * local time, and neither check calls the other.
 */
using AnonymLicenceInfo;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;


namespace AnonymLicenceVerifier
{
    public static class LicenceVerifier
    {
        public static string LicInfo2String(LicenceInfo licInfo)
        {
            // The field order and the ';' separators must match the text that was signed, so any
            // change here makes existing signatures fail.
            return licInfo.Language + ";"
                + licInfo.Name + ";"
                + licInfo.Type + ";"
                + licInfo.Count + ";"
                + licInfo.Date + ";"
                + licInfo.DateOfCreation;
        }

        public static bool IsLicenceDateValid(LicenceInfo licenceInfo)
        {
            var czLocale = new CultureInfo("cs-CZ");

            // Date is parsed as dd.M.yyyy, so malformed text throws instead of returning false.
            // The parsed value is midnight, so a licence stops being valid when that day begins.
            if (DateTime.Now < DateTime.ParseExact(licenceInfo.Date, "dd.M.yyyy", czLocale, DateTimeStyles.None))
            {
                return true;
            }
            return false;
        }

        public static LicenceInfo ReadLicenceFromFile(string inputFileName)
        {
            var licenceDictionary = JsonConvert.DeserializeObject<Dictionary<string, LicenceInfo>>(File.ReadAllText(inputFileName));
            // An empty JSON object makes First throw.
            return licenceDictionary.First().Value;
        }
        
        public static LicenceInfo GetLicenceFromString(string input)
        {
            var licenceDictionary = JsonConvert.DeserializeObject<Dictionary<string, LicenceInfo>>(input);
            return licenceDictionary.First().Value;
        }

        public static bool VerifyLicence(LicenceInfo licInfo)
        {
            var pkBytes = Convert.FromBase64String("MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDq16ZVCcssoz1Qw7RZ8XKjlsTCqk4myv9VvhyQ5qlwhYcjC+yWoZp2dhY+aQvp8chQRulGc6T8Gl5n8ZrsUoOa2eyQXKc788CijXG1ilp3h3nx8atONpBf4KOfmhCpnKhsfdf7DAv8cZ+2qebcRp/j6/xyNBPozeTMULcU1QK0ZwIDAQAB");

            try
            {
                var dataBytes = Encoding.UTF8.GetBytes(LicInfo2String(licInfo));
                var signBytes = Convert.FromBase64String(licInfo.Signature);

                var bcPk = PublicKeyFactory.CreateKey(pkBytes);
                var bcRkp = (RsaKeyParameters)bcPk;
                var rsaParam = new RSAParameters()
                {
                    Modulus = bcRkp.Modulus.ToByteArrayUnsigned(),
                    Exponent = bcRkp.Exponent.ToByteArrayUnsigned()
                };
                
                var rsa = new RSACryptoServiceProvider();
                rsa.ImportParameters(rsaParam);

                var sha256 = new SHA256Managed();
                var hash = sha256.ComputeHash(dataBytes);
                var isValid = rsa.VerifyHash(hash, CryptoConfig.MapNameToOID("SHA256"), signBytes);
                

                return isValid;
            }
            catch {
                // Any failure, such as a missing or non-Base64 Signature, counts as an invalid
                // licence.
                return false;
            }
            
        }
        
    }
}
