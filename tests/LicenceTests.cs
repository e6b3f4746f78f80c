/*
 * Checks two licence verifiers, the static LicenceVerifier and an instance of
 * LicenceVerifierBuildIn, against one licence text with a "first" and a "second" entry. Both must
 * reject its signature, accept an expiry date one day ahead and refuse one a day past.
 */
using System;
using System.IO;
using AnonymLicenceInfo;
using AnonymLicenceVerifier;
using JustAnonym_AddIn;
using Xunit;

namespace Tests
{
    public class LicenceTests
    {
        // no valid signature can be made here: this one does not verify against the built-in key
        internal const string UnsignedLicence =
            "{\"first\": {\"Name\": \"Advokátní kancelář\", \"Date\": \"31.12.2099\", \"Type\": \"full\", \"Count\": 1, \"Language\": \"CZ\", " +
            "\"DateOfCreation\": \"01.1.2026\", \"Signature\": \"c2lnbmF0dXJl\"}, \"second\": {\"Name\": \"Jiná\"}}";

        /// <summary>
        /// Builds a licence holding only an expiry date, today plus the given days, in the same
        /// dd.M.yyyy form the licence text uses; for example, 1 gives tomorrow and -1 gives
        /// yesterday.
        /// </summary>
        private static LicenceInfo Dated(int days) => new LicenceInfo { Date = DateTime.Now.AddDays(days).ToString("dd.M.yyyy") };

        [Fact]
        public void LicenceVerifierReadsTheFirstEntryFromAFileAndAStringAndRefusesABadSignature()
        {
            // The licence is written to a real temporary file so the file-reading path is
            // exercised, not just the string parser.
            string fileName = Path.GetTempFileName();
            File.WriteAllText(fileName, UnsignedLicence);

            LicenceInfo fromFile = LicenceVerifier.ReadLicenceFromFile(fileName);
            // The name must come from the "first" entry, not the "second".
            Assert.Equal("Advokátní kancelář", fromFile.Name);
            Assert.Equal("31.12.2099", LicenceVerifier.GetLicenceFromString(UnsignedLicence).Date);
            Assert.False(LicenceVerifier.VerifyLicence(fromFile));
            Assert.True(LicenceVerifier.IsLicenceDateValid(Dated(1)));
            Assert.False(LicenceVerifier.IsLicenceDateValid(Dated(-1)));
            File.Delete(fileName);
        }

        [Fact]
        public void LicenceVerifierBuildInRefusesABadSignatureAndAPassedDate()
        {
            var licenceVerifier = new LicenceVerifierBuildIn();

            // The instance verifier is given the licence it parsed itself, so this checks its
            // parsing and its signature check together.
            Assert.False(licenceVerifier.VerifyLicence(licenceVerifier.GetLicenceFromString(UnsignedLicence)));
            Assert.True(licenceVerifier.IsLicenceDateValid(Dated(1)));
            Assert.False(licenceVerifier.IsLicenceDateValid(Dated(-1)));
        }
    }
}
