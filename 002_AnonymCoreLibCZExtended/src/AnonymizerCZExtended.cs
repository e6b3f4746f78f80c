/*
 * Finds Czech money amounts and company names in free text so they can be replaced during
 * anonymization. FindStringsForAnonymization acts only on the Ammount and CompanyCZ flags. Amounts
 * come from two regular expressions and companies from FindCompanies, and both feed one list that
 * goes through the common helper before it is returned. FindCompanies uses an embedded JSON
 * dictionary, loaded once when the class is first used. It narrows the candidates to words present
 * in the text, confirms each one by requiring a legal-form suffix after the name, and drops
 * matches that lie inside longer ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using AnonymCoreLibCommon;

namespace AnonymCoreLibCZExtended
{
    public static class AnonymizerCZExtended
    {
        /// <summary>
        /// Deserialized once in the static initializer from the embedded companies.json resource.
        /// Keys are single words looked up against words of the text, and each value holds the
        /// company names filed under that key. If the resource is absent the stream is null, the
        /// StreamReader constructor throws, and the class cannot be initialized.
        /// </summary>
        private static readonly Dictionary<string, HashSet<string>> dictCompaniesCZ = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, HashSet<string>>>(new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("AnonymCoreLibCZExtended.companies.json")).ReadToEnd());

        /// <summary>
        /// Flag set a caller can pass as anonymOptions; of these flags, FindStringsForAnonymization
        /// in this class acts only on Ammount and CompanyCZ.
        /// </summary>
        public static readonly AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions defaultAutoAnonymOptions = AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.Email |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.Time |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.Date |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.MonthsYears |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.DatesTextual |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.Ammount |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.IdCZ |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.BankAccountCZ |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.IBAN |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.WebAdress |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.TelephoneNumber |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.AddressCZ |
        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.CompanyCZ;

        public static void FindStringsForAnonymization(string inputText, AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions anonymOptions, List<string> whiteList, List<string> blackList, out List<string> stringsToReplace, out List<string> stringsToSkip)
        {
            List<string> matches = new List<string>();

            stringsToSkip = new List<string>();

            if ((anonymOptions & AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.Ammount) != 0)
            {
                string currencyStringCZ = @"(Kč|korun|EUR|USD|GBP|PLN|HRK)";

                // The atomic group takes runs of digits, each followed by optional spaces, dots
                // and commas, then optional commas or dashes, right before a currency word. For "1
                // 500,- Kč" the group is "1 500,- " and "1 500,-" is stored. IgnoreCase lets "kč"
                // or "eur" count as well.
                MatchCollection mcAmmountThousandsCZ = Regex.Matches(inputText, @"(?<ammount>(?>\d+\s*\.*\,*)+[,-]*\s*)" + currencyStringCZ, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                foreach (Match mAmmountThousandsCZ in mcAmmountThousandsCZ)
                {
                    matches.Add(mAmmountThousandsCZ.Groups["ammount"].Value.Trim());
                }

                // Captures only the single non-space token between "slovy" (with an optional
                // colon) and the currency, so a written-out amount of several words yields just
                // its last word.
                MatchCollection mcAmmountByWordsCZ = Regex.Matches(inputText, @"slovy\:?\s+(?<ammount>\S+)\s+" + currencyStringCZ, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                foreach (Match mAmmountByWordsCZ in mcAmmountByWordsCZ)
                {
                    matches.Add(mAmmountByWordsCZ.Groups["ammount"].Value.Trim());
                }
            }

            if ((anonymOptions & AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions.CompanyCZ) != 0)
            {
                // Company names go into the same list, so the helper call below handles amounts
                // and companies together.
                FindCompanies(inputText, ref matches);
            }

            stringsToReplace = AnonymizerCommon.RemoveDuplicatesAndSortByLengthDescending(ref matches);
        }

        public static void FindCompanies(string inputText, ref List<string> stringsToReplace)
        {
            // Alternation of Czech and foreign legal-form suffixes, used in both regular
            // expressions below, so a name is reported only when one of these follows it. Case is
            // significant except where a character class allows both cases.
            StringBuilder suffixBuilder = new StringBuilder(@"(spol\.*\s*s\.*\s*r\.\s*o\.");
            suffixBuilder.Append(@"|s\.*\s*r\.\s*o\.*");
            suffixBuilder.Append(@"|v\.\s*o\.\s*s\.");
            suffixBuilder.Append(@"|o\.\s*p\.\s*s\.");
            suffixBuilder.Append(@"|a\.\s*s\.");
            suffixBuilder.Append(@"|z\.\s*s\.");
            suffixBuilder.Append(@"|k\.\s*s\.");
            suffixBuilder.Append(@"|z\.\s*ú\.");
            suffixBuilder.Append(@"|družstvo");
            suffixBuilder.Append(@"|akciová\s+společnost");
            suffixBuilder.Append(@"|komanditní\s+společnost");
            suffixBuilder.Append(@"|veřejná\s+obchodní\s+společnost");
            suffixBuilder.Append(@"|společnost\s+s\s+ručením\s+omezeným");
            suffixBuilder.Append(@"|odštěpný\s+závod");
            suffixBuilder.Append(@"|organizační\s+složka");
            suffixBuilder.Append(@"|státní\s+podnik");
            suffixBuilder.Append(@"|příspěvková\s+organizace");
            suffixBuilder.Append(@"|[Gg]\.*\s*[Mm]\.*\s*[Bb]\.*\s*[Hh]");
            suffixBuilder.Append(@"|SE");
            suffixBuilder.Append(@"|[Ll][Tt][Dd]");
            suffixBuilder.Append(@")");

            // Runs of CR and LF count as one break, so blank lines collapse.
            string[] inputTextLines = Regex.Split(inputText, @"\r+\n+|\r+|\n+");
            List<Company> newMatches = new List<Company>();

            List<string> firstWords = new List<string>();
            foreach (string line in inputTextLines)
            {
                if (!Regex.IsMatch(line, @"^\s+$", RegexOptions.Compiled) && !string.IsNullOrEmpty(line))
                {
                    string[] wordsInLine = Regex.Split(line.Trim(), @"\s+", RegexOptions.Compiled);
                    foreach (string word in wordsInLine)
                    {
                        // Trailing commas are stripped so a word like "Alfa," still matches the
                        // key "Alfa"; the list keeps each key once.
                        string wordTrimmedComma = word.TrimEnd(',');
                        if (dictCompaniesCZ.Keys.Contains(wordTrimmedComma) && !firstWords.Contains(wordTrimmedComma))
                        {
                            firstWords.Add(wordTrimmedComma);
                        }
                    }
                }
            }

            List<string> companyLoDStartingWithWords = new List<string>();
            List<string> foundCompanies = new List<string>();

            // Every name stored under a found key becomes a candidate, each added once. They are
            // ordered by key length, then name length, both descending, and foundCompanies keeps
            // that order.
            foreach (string firstWord in firstWords.OrderByDescending(n => n.Length))
            {
                foreach (string company in dictCompaniesCZ[firstWord].OrderByDescending(n => n.Length))
                {
                    if (!companyLoDStartingWithWords.Contains(company))
                    {
                        companyLoDStartingWithWords.Add(company);
                    }
                }
            }

            // Because \S+? cannot cross whitespace, the group is the single token directly before
            // the suffix, with optional commas and spaces in between; in "Alfa Beta, s.r.o." it is
            // "Beta".
            MatchCollection companyWordCollection = Regex.Matches(inputText, @"\b(?<company>\S+?)\,*\s*" + suffixBuilder.ToString(), RegexOptions.Compiled);
            foreach (Match companyWordMatch in companyWordCollection)
            {
                string companyWord = companyWordMatch.Groups["company"].Value.Trim();
                foreach (string company in companyLoDStartingWithWords)
                {
                    // This is a plain substring test, not a whole-word one, so one token can pull
                    // in several candidates; the next loop then checks each one against the text
                    // in full.
                    if (company.Contains(companyWord))
                    {
                        if (!foundCompanies.Contains(company))
                        {
                            foundCompanies.Add(company);
                        }
                    }
                }
            }

            foreach (string foundCompany in foundCompanies)
            {
                // The escaped name must be followed by optional commas or spaces and a suffix, and
                // the captured text includes that suffix, so "Alfa Beta, s.r.o." is stored whole.
                MatchCollection wholeCompanyCollection = Regex.Matches(inputText, @"\b(?<company>" + Regex.Escape(foundCompany) + @"(\,*\s*)" + suffixBuilder.ToString() + ")");
                foreach (Match wholeCompanyMatch in wholeCompanyCollection)
                {
                    string wholeCompany = wholeCompanyMatch.Groups["company"].Value.Trim();
                    int wholeCompanyIndex = wholeCompanyMatch.Groups["company"].Index;

                    Company match = new Company
                    {
                        Name = wholeCompany,
                        StartIndex = wholeCompanyIndex,
                        Lenght = wholeCompany.Length
                    };

                    newMatches.Add(match);
                }
            }

            // One flag per match, all starting as kept.
            List<bool> splitUpIndexResults = new List<bool>();
            for (int i = 0; i < newMatches.Count; i++)
            {
                splitUpIndexResults.Add(true);
            }

            for (int i = 0; i < newMatches.Count; i++)
            {
                for (int j = 0; j < newMatches.Count; j++)
                {
                    if (i != j)
                    {
                        if (splitUpIndexResults[j])
                        {
                            // Match i is dropped when a still-kept match j spans it, e.g. start 12
                            // length 6 (ending at 18) inside start 10 length 10 (ending at 20).
                            // Dropped matches no longer eliminate others, so of two matches with
                            // identical spans only the earlier index is dropped.
                            if (newMatches[i].StartIndex >= newMatches[j].StartIndex && newMatches[i].StartIndex + newMatches[i].Lenght <= newMatches[j].StartIndex + newMatches[j].Lenght)
                            {
                                splitUpIndexResults[i] = false;
                                break;
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < newMatches.Count; i++)
            {
                if (splitUpIndexResults[i])
                {
                    // Only the name text is added, so a company found at several positions is
                    // added once for each position that survives.
                    stringsToReplace.Add(newMatches[i].Name);
                }
            }
        }

        /// <summary>
        /// Span of one confirmed match in the input: the matched text including its suffix, where
        /// it starts, and its length after trimming.
        /// </summary>
        public struct Company
        {
            public string Name { get; set; }
            public int StartIndex { get; set; }
            public int Lenght { get; set; }
        }
    }
}
