/*
 * Reads and checks licences. A licence arrives as JSON whose top level is a dictionary, and the
 * value of the first entry is taken as the licence. It is valid when its RSA signature over a
 * semicolon-joined string of its fields verifies against the built-in public key and its date is
 * still ahead. LicInfo2String defines the exact bytes that were signed, so its field order and
 * separators must not change.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace JustAnonym_AddIn
{
    public class LicenceVerifierBuildIn
    {
        public string LicInfo2String(AnonymLicenceInfo.LicenceInfo licInfo)
        {
            return (licInfo.Language + ";" + licInfo.Name + ";" + licInfo.Type + ";" + licInfo.Count + ";" +
                    licInfo.Date + ";" + licInfo.DateOfCreation);
        }

        /// <summary>
        /// The date must parse as dd.M.yyyy, with a two-digit day, a month of one or two digits and
        /// a four-digit year; any other form throws FormatException to the caller. The parsed date
        /// is midnight, so the licence stops being valid when its stated day begins.
        /// </summary>
        public bool IsLicenceDateValid(AnonymLicenceInfo.LicenceInfo licenceInfo)
        {

            CultureInfo provider = new CultureInfo("cs-CZ");

            if (DateTime.Now < DateTime.ParseExact(licenceInfo.Date, "dd.M.yyyy", provider)) return true;
            return false;

        }

        public AnonymLicenceInfo.LicenceInfo ReadLicenceFromFile(string inputFileName)
        {

            var input = File.ReadAllText(inputFileName);

            // First() throws on an empty object; with several entries, only the first one the
            // dictionary yields is used.
            return JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, AnonymLicenceInfo.LicenceInfo>>(input).First().Value;
        }

        public AnonymLicenceInfo.LicenceInfo GetLicenceFromString(string input)
        {
            return JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, AnonymLicenceInfo.LicenceInfo>>(input).First().Value;            
        }

        /// <summary>
        /// Any exception here, such as bad Base64, a non-RSA key or a malformed signature, makes
        /// the result false instead of being passed on.
        /// </summary>
        public bool VerifyLicence(AnonymLicenceInfo.LicenceInfo licInfo)
        {

            var pubKey = Convert.FromBase64String(
                "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDq16ZVCcssoz1Qw7RZ8XKjlsTCqk4myv9VvhyQ5qlwhYcjC+y" +
                "WoZp2dhY+aQvp8chQRulGc6T8Gl5n8ZrsUoOa2eyQXKc788CijXG1ilp3h3nx8atONpBf4KOfmhCpnKhsfdf7DAv8cZ+" +
                "2qebcRp/j6/xyNBPozeTMULcU1QK0ZwIDAQAB");

            try
            {
                var dataBytes = Encoding.UTF8.GetBytes(LicInfo2String(licInfo));
                var signature = Convert.FromBase64String(licInfo.Signature);

                AsymmetricKeyParameter asymmetricKeyParameter = PublicKeyFactory.CreateKey(pubKey);
                RsaKeyParameters rsaKeyParameters = (RsaKeyParameters)asymmetricKeyParameter;
                // The modulus and exponent are copied as unsigned big-endian bytes into .NET's
                // RSAParameters so the platform RSA class can do the verification.
                RSAParameters rsaParameters = new RSAParameters
                {
                    Modulus = rsaKeyParameters.Modulus.ToByteArrayUnsigned(),
                    Exponent = rsaKeyParameters.Exponent.ToByteArrayUnsigned()
                };
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.ImportParameters(rsaParameters);

                SHA256Managed sha256 = new SHA256Managed();
                byte[] hash = sha256.ComputeHash(dataBytes);

                // Checks the PKCS#1 v1.5 signature against the SHA-256 hash of the signed string,
                // which is built from the fields and not from the JSON text.
                return rsa.VerifyHash(hash, CryptoConfig.MapNameToOID("SHA256"), signature);
            }
            catch
            {
                return false;
            }
        }
    }
}
