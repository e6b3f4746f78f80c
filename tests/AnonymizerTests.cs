/*
 * Checks the two anonymizers together on Czech text. AnonymizerCZ finds personal data,
 * AnonymizerCZExtended finds companies and monetary amounts, and Find merges their results with
 * Union, as the Anonymizuj steps do. One court sample holds a string for each rule, so switching
 * one option off must remove exactly its string. Other tests cover judges and court addresses,
 * single surnames, white and black lists, the amount rule returning promptly on a long number, and
 * reading list files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AnonymCoreLibCZ;
using AnonymCoreLibCZExtended;
using Xunit;
using static AnonymCoreLibCZ.AnonymizerCZ;

namespace Tests
{
    public class AnonymizerTests
    {
        /// <summary>
        /// Besides one string per rule, the sample holds the judge JUDr. Marie Svobodová and the
        /// court address Rooseveltova 16, Brno, which the skip options keep out.
        /// </summary>
        private const string Example =
            "Žalobce: JUDr. Ing. Jan Novák, Ph.D., nar. 12. 3. 1975, r.č. 750312/1234, bytem Hlavní 12, Brno, tel. 603 123 456, " +
            "e-mail jan.novak@seznam.cz, OP: 123456789. Žalovaná: Alfa Stavby s.r.o., IČ: 12345678, DIČ CZ12345678, datová " +
            "schránka číslo: ab12cd3, dluží 12 500 Kč. Rozhodla JUDr. Marie Svobodová, Krajský soud v Brně, Rooseveltova 16, " +
            "Brno. Novákovi bylo doručeno dne 5. 6. 2020. #Horní Lhota#";

        /// <summary>
        /// Null lists become empty ones for AnonymizerCZ but reach AnonymizerCZExtended as given.
        /// Union keeps AnonymizerCZ's finds first, in their order, and drops repeats.
        /// </summary>
        private static List<string> Find(string text, AnonymOptions options, List<string> whiteList = null, List<string> blackList = null)
        {
            AnonymizerCZ.FindStringsForAnonymization(text, options, whiteList ?? new List<string>(), blackList ?? new List<string>(), out List<string> found, out _);
            AnonymizerCZExtended.FindStringsForAnonymization(text, options, whiteList, blackList, out List<string> foundExtended, out _);
            return found.Union(foundExtended).ToList();
        }

        [Fact]
        public void ExampleGivesEveryPersonalDatumButNotTheJudgeNorTheCourt()
        {
            AnonymizerCZ.FindStringsForAnonymization(Example, defaultJusticeAnonymOptions, new List<string>(), new List<string>(), out List<string> found, out _);
            AnonymizerCZExtended.FindStringsForAnonymization(Example, AnonymizerCZExtended.defaultAutoAnonymOptions, null, null, out List<string> foundExtended, out _);

            // AnonymizerCZ's finds are compared sorted, so only their content counts; the extended
            // finds are compared in order.
            Assert.Equal(new[]
            {
                "JUDr. Ing. Jan Novák, Ph.D.", "Novákovi", "12. 3. 1975", "750312/1234", "Hlavní 12, Brno", "603 123 456",
                "jan.novak@seznam.cz", "123456789", "12345678", "CZ12345678", "ab12cd3", "Horní Lhota"
            }.OrderBy(s => s), found.OrderBy(s => s));
            Assert.Equal(new[] { "Alfa Stavby s.r.o.", "12 500" }, foundExtended);
        }

        [Fact]
        public async Task AmountRuleReturnsSoonAfterALongNumberWithNoCurrency()
        {
            // Assert.Same passes only when Find completes before the 10 s delay, so a slow rule
            // fails the test instead of stalling it.
            var find = Task.Run(() => Find("Variabilní symbol 1234567890123456789012345678, dluh 12 500 Kč.", AnonymOptions.MonetaryAmounts));

            Assert.Same(find, await Task.WhenAny(find, Task.Delay(10000)));
            // The 28-digit number gives no amount; only the 12 500 before Kč does.
            Assert.Equal(new[] { "12 500" }, await find);
        }

        [Theory]
        [InlineData(AnonymOptions.Names, "JUDr. Ing. Jan Novák, Ph.D.")]
        [InlineData(AnonymOptions.SingleNames, "Novákovi")]
        [InlineData(AnonymOptions.RCs, "750312/1234")]
        [InlineData(AnonymOptions.DateOfBirth, "12. 3. 1975")]
        [InlineData(AnonymOptions.Addresses, "Hlavní 12, Brno")]
        [InlineData(AnonymOptions.IdCardsNumbers, "123456789")]
        [InlineData(AnonymOptions.PhoneNumbers, "603 123 456")]
        [InlineData(AnonymOptions.ICandDICNumbers, "CZ12345678")]
        [InlineData(AnonymOptions.DataBoxNumbers, "ab12cd3")]
        [InlineData(AnonymOptions.MarkedText, "Horní Lhota")]
        [InlineData(AnonymOptions.Emails, "jan.novak@seznam.cz")]
        [InlineData(AnonymOptions.MonetaryAmounts, "12 500")]
        [InlineData(AnonymOptions.Companies, "Alfa Stavby s.r.o.")]
        public void EachOptionSwitchesItsRuleOffWhenMissing(AnonymOptions option, string find)
        {
            // Both default sets together switch every rule on; options & ~option below clears just
            // that one bit.
            var options = defaultJusticeAnonymOptions | AnonymizerCZExtended.defaultAutoAnonymOptions;

            Assert.Contains(find, Find(Example, options));
            Assert.DoesNotContain(find, Find(Example, options & ~option));
        }

        [Theory]
        [InlineData(AnonymOptions.SkipNamesOfJudges, "JUDr. Marie Svobodová")]
        [InlineData(AnonymOptions.SkipCourtAddresses, "Rooseveltova 16, Brno")]
        public void JudgesAndCourtAddressesAreFoundWithoutTheirSkipOption(AnonymOptions option, string find)
        {
            // defaultJusticeAnonymOptions holds both skip options, so the judge and the court
            // address appear only once their skip option is cleared.
            Assert.DoesNotContain(find, Find(Example, defaultJusticeAnonymOptions));
            Assert.Contains(find, Find(Example, defaultJusticeAnonymOptions & ~option));
        }

        [Fact]
        public void SingleSurnameIsFoundForAPersonAddressedInTheVocativeButNotForAnUnlistedSurname()
        {
            var options = AnonymOptions.Names | AnonymOptions.SingleNames;

            // Nováku, the surname captured after Jane, starts the search for its case forms, so
            // Novákovi standing alone is found. For Jan Horák only the full name comes back, and
            // Horákovi is not added.
            Assert.Contains("Novákovi", Find("Milý Jane Nováku, Novákovi bylo doručeno.", options));
            Assert.Equal(new[] { "Jan Horák" }, Find("Jan Horák napsal Horákovi.", options));
        }

        [Fact]
        public void WhiteListDropsFindsInsideItsMatchesAndBlackListAddsItsEntries()
        {
            const string text = "bytem Vodičkova 12, Praha, pracoviště #Praha#";
            var options = AnonymOptions.Addresses | AnonymOptions.MarkedText | AnonymOptions.useWhiteList | AnonymOptions.useBlackList;
            var whiteList = new List<string> { "Pra[a-z]+" };
            var blackList = new List<string> { "pracoviště", "" };

            // Pra[a-z]+ matches Praha twice. The marked Praha lies inside a match and is dropped,
            // while Vodičkova 12, Praha does not and stays. The black list adds pracoviště, whose
            // lowercase p keeps it out of the white-list matches, and skips the empty entry.
            Assert.Equal(new[] { "Vodičkova 12, Praha", "pracoviště" }, Find(text, options, whiteList, blackList));
            // Without the two use flags both lists are ignored, and the marked Praha comes back.
            Assert.Equal(new[] { "Vodičkova 12, Praha", "Praha" }, Find(text, options & ~(AnonymOptions.useWhiteList | AnonymOptions.useBlackList), whiteList, blackList));
        }

        [Fact]
        public void ReadRegexsFromFileGivesTheNonEmptyLines()
        {
            string fileName = Path.GetTempFileName();
            // ReadAllLines splits on \r\n and \n alike, so this gives three lines with an empty
            // one in the middle; the final line break adds no line.
            File.WriteAllText(fileName, "Praha\r\n\r\nBrno \\d+\n");

            Assert.Equal(new[] { "Praha", @"Brno \d+" }, ReadRegexsFromFile(fileName));
            File.Delete(fileName);
        }
    }
}
