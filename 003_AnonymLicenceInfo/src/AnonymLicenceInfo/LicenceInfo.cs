/*
 * Holds one licence's fields and its Base64 Signature; the verifier joins all other fields into
 * the signed text.
 */
using System;

namespace AnonymLicenceInfo
{
    public class LicenceInfo
    {
        public string Name { get; set; }
        public string Date { get; set; }
        public string Type { get; set; }
        public long Count { get; set; }
        public string Language { get; set; }
        public string DateOfCreation { get; set; }
        public string Signature { get; set; }
    }
}
