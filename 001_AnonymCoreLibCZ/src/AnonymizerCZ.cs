/*
 * Finds the substrings of Czech-language text that should be anonymized and returns them as a
 * list. FindStringsForAnonymization is the entry point and runs a fixed sequence of detectors,
 * each switched on by one flag in AnonymOptions. Address detection runs first, and the addresses
 * it finds are masked in a local copy of the text before the later detectors see it. The remaining
 * steps are name finding, judge removal, regex searches for numbers and dates, the delegated
 * checks, and the white and black lists. The word lists and dictionaries are static and loaded
 * once from embedded resources when the class is first used; if a resource is missing, that type
 * initialization throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AnonymCoreLibCommon;
using Newtonsoft.Json;

namespace AnonymCoreLibCZ
{
    public class AnonymizerCZ
    {
        /// <summary>
        /// Each flag is one bit, so options combine with | and are tested with &amp;. The aliases
        /// (Email, TelephoneNumber, AddressCZ, IdCZ, Ammount, CompanyCZ) reuse existing values, so
        /// testing an alias tests the same bit as its original name.
        /// </summary>
        [Flags]
        public enum AnonymOptions
        {
            None = 0,
            Names = 1,
            SkipNamesOfJudges = 2,
            SingleNames = 4,
            SingleNamesExistingInLowerCase = 8,
            RCs = 16,
            MarkedText = 32,
            DateOfBirth = 64,
            Addresses = 128,
            SkipCourtAddresses = 256,
            IdCardsNumbers = 512,
            PhoneNumbers = 1024,
            ICandDICNumbers = 2048,
            Emails = 4096,
            DataBoxNumbers = 8192,
            MonetaryAmounts = 16384, // found by AnonymCoreLibCZExtended
            Companies = 32768,       // found by AnonymCoreLibCZExtended
            useWhiteList = 65536,
            useBlackList = 131072,
            Email = Emails,
            TelephoneNumber = PhoneNumbers,
            AddressCZ = Addresses,
            IdCZ = IdCardsNumbers,
            Ammount = MonetaryAmounts,
            CompanyCZ = Companies,
            Time = 262144,
            Date = 524288,
            MonthsYears = 1048576,
            DatesTextual = 2097152,
            BankAccountCZ = 4194304,
            IBAN = 8388608,
            WebAdress = 16777216,
        }
        /// <summary>
        /// Turns on every flag that FindStringsForAnonymization checks. It leaves out
        /// MonetaryAmounts, Companies and every bit from Time upward.
        /// </summary>
        public static readonly AnonymizerCZ.AnonymOptions defaultJusticeAnonymOptions = AnonymizerCZ.AnonymOptions.Names | AnonymizerCZ.AnonymOptions.SkipNamesOfJudges | AnonymizerCZ.AnonymOptions.SingleNames |
                                                                                        AnonymizerCZ.AnonymOptions.SingleNamesExistingInLowerCase | AnonymizerCZ.AnonymOptions.RCs | AnonymizerCZ.AnonymOptions.MarkedText |
                                                                                        AnonymizerCZ.AnonymOptions.DateOfBirth | AnonymizerCZ.AnonymOptions.Addresses | AnonymizerCZ.AnonymOptions.SkipCourtAddresses |
                                                                                        AnonymizerCZ.AnonymOptions.IdCardsNumbers | AnonymizerCZ.AnonymOptions.PhoneNumbers | AnonymizerCZ.AnonymOptions.ICandDICNumbers |
                                                                                        AnonymizerCZ.AnonymOptions.Emails | AnonymizerCZ.AnonymOptions.DataBoxNumbers | AnonymizerCZ.AnonymOptions.useWhiteList |
                                                                                        AnonymizerCZ.AnonymOptions.useBlackList;

        /// <summary>
        /// Describes one address match as a span of the input text. StartIndex is the position of
        /// the match and Lenght is the length of Name, so StartIndex + Lenght is where the span
        /// ends. The merge steps replace an entry with a new struct rather than editing it, because
        /// indexing a List of structs returns a copy.
        /// </summary>
        public struct AnonymAddress
        {
            public  string Name { get; set; }
            public int StartIndex { get; set; }
            public int Lenght { get; set; }
        }


        /// <summary>
        /// These degree abbreviations are passed to AnonymizerCommon.FindNames; set lookups match
        /// them exactly and are case-sensitive.
        /// </summary>
        private static readonly HashSet<String> hsetUniversityDegreeAfterCZ = new HashSet<string> { "MPA", "MBA",
                                                                                                    "LL.M.", "DiS.",
                                                                                                    "Ph.D.", "PhD.", "CSc.", "DrSc.",
                                                                                                    "Th.D.", "ThD.", "DSc." };

        /// <summary>
        /// Each resource is split on CRLF, CR or LF into one entry per line. A trailing line break
        /// adds an empty string to the set, which is why RemoveJudges checks for empty entries.
        /// </summary>
        private static readonly HashSet<String> hsetJudgesCZ =
            new HashSet<string>(Regex.Split(
                                            new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(
                                                                                                                        "AnonymCoreLibCZ.judges.cases"))
                                                .ReadToEnd(), "\r\n|\r|\n"));
        private static readonly HashSet<String> hsetFirstNamesCZ =
            new HashSet<string>(Regex.Split(
                                            new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(
                                                                                                                        "AnonymCoreLibCZ.names.cases"))
                                                .ReadToEnd(), "\r\n|\r|\n"));

        private static readonly HashSet<String> hsetAllSingleNames1 =
            new HashSet<string>(
                                Regex.Split(
                                            new StreamReader(Assembly.GetExecutingAssembly()
                                                                     .GetManifestResourceStream(
                                                                                                "AnonymCoreLibCZ.allnames.1"))
                                                .ReadToEnd(), "\r\n|\r|\n"));
        private static readonly HashSet<String> hsetAllSingleNames5 =
            new HashSet<string>(
                                Regex.Split(
                                            new StreamReader(Assembly.GetExecutingAssembly()
                                                                     .GetManifestResourceStream(
                                                                                                "AnonymCoreLibCZ.allnames.5"))
                                                .ReadToEnd(), "\r\n|\r|\n"));
        private static readonly HashSet<String> hsetTitlesWithDotCZ =
            new HashSet<string>(Regex.Split(
                                            new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(
                                                                                                                        "AnonymCoreLibCZ.titlesWithDot.cases"))
                                                .ReadToEnd(), "\r\n|\r|\n"));

        /// <summary>
        /// Name data deserialized from JSON and handed unchanged to FindNames together with the
        /// other name sets.
        /// </summary>
        private static readonly Dictionary<string, List<string>> dictAllNamesCZ =
            JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(
                                                                            new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("AnonymCoreLibCZ.allnames.json"))
                                                                                .ReadToEnd());
        /// <summary>
        /// Maps a place key to its set of street names. FindAddresses compares these keys with
        /// upper-cased words from the text, so only upper-case keys can ever match.
        /// </summary>
        private static readonly Dictionary<string, HashSet<string>> dictAddressesCZ =
            JsonConvert.DeserializeObject<Dictionary<string, HashSet<string>>>(
                                                                               new StreamReader(
                                                                                                Assembly.GetExecutingAssembly().GetManifestResourceStream("AnonymCoreLibCZ.addresses.json")).ReadToEnd());

        private static readonly HashSet<String> hsetCourtAddressesToSkip =
            new HashSet<string>(Regex.Split(
                                            new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(
                                                                                                                        "AnonymCoreLibCZ.courtAddresses.list"))
                                                .ReadToEnd(), "\r\n|\r|\n"));


        // checks if any string in foundStrings List contains newWord
        private static bool CheckIfInFoundStrings(List<String> foundStrings, string newWord)
        {
            foreach (var foundString in foundStrings)
            {
                if (foundString.Contains(newWord))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Builds candidate street keys, matches each one with a regex that also takes in house
        /// numbers and postal codes, and then merges neighbouring matches into longer addresses.
        /// listAnonymAdr1 holds complete addresses that contain a number. listAnonymAdr2 holds
        /// partial matches that are only attached to a complete one. Only spans that do not lie
        /// inside another kept span reach stringsToReplace.
        /// </summary>
        private static void FindAddresses(string inputText, AnonymOptions anonymOptions, ref List<string> stringsToReplace)
        {
            //step 1 - find all strings from dictionary in order to determine city/state (canton)
            string[] words = Regex.Split(inputText.ToUpper(), @"\s+", RegexOptions.Compiled);

            var listFoundCities = new List<string>();
            foreach (var word in words)
            {
                // Commas and periods are stripped so that a word such as "Olomouc," still matches
                // the key OLOMOUC.
                var tmpWord = Regex.Replace(word, "([,.])", "", RegexOptions.Compiled);

                if (dictAddressesCZ.Keys.Contains(tmpWord))
                {
                    // Each key is kept only once, even if the place appears several times in the
                    // text.
                    if (!listFoundCities.Contains(tmpWord))
                    {
                        listFoundCities.Add(tmpWord);
                    }
                }
            }

            //---------------------
            var listFoundAdrCZ = new List<string>();

            //check all adresses which are bydliště or sídlem
            foreach (Match match in Regex.Matches(inputText, @"(bytem|sídlem)\s+(?<address>.*?)\d+[\/,\s]",
                                                  RegexOptions.Compiled | RegexOptions.IgnoreCase))
            {
                // The lazy capture stops at the first digit run that is followed by a slash, comma
                // or whitespace. For example, "bytem Nová 12, Praha" gives the key "NOVÁ". Keys
                // are upper-cased like the dictionary values; the later regex ignores case anyway.
                string tmpAddressKey = match.Groups["address"].Value.ToUpper().Trim();
                if (!listFoundAdrCZ.Contains(tmpAddressKey) && !string.IsNullOrEmpty(tmpAddressKey))
                {
                    listFoundAdrCZ.Add(tmpAddressKey);
                }
            }
            // This second pattern catches addresses that begin with a digit and runs up to the
            // next comma.
            foreach (Match match in Regex.Matches(inputText, @"(bytem|sídlem)\s+(?<address>\d+.*?)\,",
                                                  RegexOptions.Compiled | RegexOptions.IgnoreCase))
            {
                string tmpAddressKey = match.Groups["address"].Value.ToUpper().Trim();
                if (!listFoundAdrCZ.Contains(tmpAddressKey) && !string.IsNullOrEmpty(tmpAddressKey))
                {
                    listFoundAdrCZ.Add(tmpAddressKey);
                }
            }


            //find all known street names (founded cities sorted by lenghts in descending order for easy replacement)
            foreach (var tmpCityKey in listFoundCities.OrderByDescending(n => n.Length))
            {
                // Streets are appended longest first within each place, and duplicates of keys
                // already collected are skipped.
                foreach (var street in dictAddressesCZ[tmpCityKey].OrderByDescending(n => n.Length))
                {
                    if (!listFoundAdrCZ.Contains(street))
                    {
                        listFoundAdrCZ.Add(street);
                    }
                }
            }


            // step2 --------------> walks through every street and looks for entire address
            var listAnonymAdr1 = new List<AnonymAddress>();
            var listAnonymAdr2 = new List<AnonymAddress>();
            // Trailing punctuation is trimmed from every match and merged string, so a
            // sentence-ending period is not counted as part of an address.
            char[] charsToTrim = { '.', ',', ':', '!', '?', ')', ';' };

            foreach (var knownStreet in listFoundAdrCZ)
            {
                // The pattern takes the street, a separator, an optional "čp.", a house number
                // such as 12, 12/3 or 12a, an optional ", blok N", and an optional postal code
                // with or without "PSČ:". Example: "Nová 12/3, 772 00" is captured whole.
                string regExString = $@"\b(?<address>{Regex.Escape(knownStreet)}(\s+|$|[.,:;!?)])(čp\.*\s+)*(\d*\/*\d+[a-z]|\d*\/*\d*)(\,*\s*blok\s+\d+)*" +
                                     @"\,*\s*(psč)*\.*\:*\d*\s*\d*\s*\d*)";

                foreach (Match match in Regex.Matches(inputText, regExString, RegexOptions.Compiled | RegexOptions.IgnoreCase))
                {
                    string tmpAddress = match.Groups["address"].Value.Trim();
                    tmpAddress=tmpAddress.TrimEnd(charsToTrim);
                    int tmpAddressIndex = match.Groups["address"].Index;
                    // Street names in running text start with a capital letter, so matches that
                    // start in lower case are dropped. The exception is "nám", which is let
                    // through.
                    if(tmpAddress.StartsWith("nám") || !Char.IsLower(tmpAddress[0]))
                    {
                        // Because \s+ in the pattern can cross line breaks, a match is dropped
                        // when it has punctuation followed by a line end, since the match would
                        // then run past the end of a sentence.
                        if(!Regex.IsMatch(tmpAddress, "[.:,;!?](\\t| )*(\\r\\n|\\r|\\n)+", RegexOptions.Compiled))
                        {
                        AnonymAddress tmpAnonymAdr = new AnonymAddress
                        {
                            Name = tmpAddress,
                            StartIndex = tmpAddressIndex,
                            Lenght = tmpAddress.Length
                        };

                        bool addressWasAddedToList = false;
                        // If the new match starts just after a complete address, it tries to match
                        // "first, second" or "first – second" anchored at the first address's
                        // start. On success it widens that entry in place. For example, first =
                        // 100 with length 7 and second = 109: the distance of 9 lies within (7,
                        // 12), so the two are joined.
                        for (int index = 0; index < listAnonymAdr1.Count; index++)
                        {
                                if (secondAddressFollowsFirst(listAnonymAdr1[index], tmpAnonymAdr))
                                {
                                    //if second address contains already found address, then complete address is found
                                    var tmpString = inputText.Substring(listAnonymAdr1[index].StartIndex);
                                    var match2 =
                                        Regex.Match(tmpString,
                                                    @"(" + Regex.Escape(listAnonymAdr1[index].Name) + @"(\,*\s+|\s*[–-]\s*)" + Regex.Escape(tmpAddress) +
                                                    ")");
                                    if (match2.Success && match2.Index == 0)
                                    {
                                        var tmpAddress2 = match2.ToString().Trim();
                                        tmpAddress2 = tmpAddress2.TrimEnd(charsToTrim);
                                        listAnonymAdr1[index] = new AnonymAddress
                                        {
                                            Name = tmpAddress2,
                                            StartIndex = listAnonymAdr1[index].StartIndex,
                                            Lenght = tmpAddress2.Length
                                        };
                                        addressWasAddedToList = true;
                                        break;
                                    }
                                }
                        }
                        if (!addressWasAddedToList)
                        {
                            // A numbered match that the text continues with "." and a day number
                            // or month name looks like a date. It is therefore filed as partial
                            // instead of complete. The later loops only use partial entries
                            // without a number, so these entries are never merged or reported.
                            if (AddressWithNumber(tmpAddress) &&
                                Regex.IsMatch(inputText.Substring(tmpAddressIndex),
                                              $@"{Regex.Escape(tmpAddress)}\.\s*(\d+|ledna|února|března|dubna|května|června|července|srpna|září|října|listopadu|prosince|leden|únor|březen|duben|květen|červen|červenec|srpen|září|říjen|listopad|prosinec)", RegexOptions.Compiled))
                            {
                                AddAddressToList(tmpAddress, tmpAddressIndex, ref listAnonymAdr2);
                            }
                            else if (
                                     !Regex.IsMatch(tmpAddress,
                                                    @"^\d{1,2}\.\s+(ledna|února|března|dubna|května|června|července|srpna|září|října|listopadu|prosince)\s+20\d{2}$", RegexOptions.Compiled))
                            {
                            // An exact date such as "5. května 2020" is skipped entirely. Anything
                            // else goes to the complete list if AddressWithNumber finds a number,
                            // and to the partial list otherwise.
                            if (!AddressWithNumber(tmpAddress))
                            {
                                AddAddressToList(tmpAddress, tmpAddressIndex, ref listAnonymAdr2);
                            }
                            else
                            {
                                AddAddressToList(tmpAddress, tmpAddressIndex, ref listAnonymAdr1);
                            }
                        }
                        }
                    }
                }
            }
            }

            //filters addresses from text simply like: 772 00 Olomouc
            foreach (string knownStreet in listFoundAdrCZ)
            {
                // This form has a postal code before the place, as in "772 00 Olomouc". The code
                // is 3 + 2 digits with optional space, followed by one or two spaces and a key.
                string regExString = $@"\b(?<address>\d{{3}}\s*\d{{2}} {{1,2}}{Regex.Escape(knownStreet)})";
                foreach (Match match in Regex.Matches(inputText, regExString, RegexOptions.Compiled | RegexOptions.IgnoreCase))
                {
                    string tmpAddress = match.Groups["address"].Value.Trim();
                    int tmpAddressIndex = match.Groups["address"].Index;

                    // The candidate is rejected if it overlaps a complete address. That means
                    // either an entry starting after the candidate's start but no later than its
                    // end (touching counts), or an entry starting earlier and reaching past the
                    // candidate's start. Example: a candidate at 50 with length 14 is rejected by
                    // an entry at 64. An entry with exactly the same start passes both tests.
                    bool addAdressToList = true;
                    for (int i = 0; i < listAnonymAdr1.Count; i++)
                    {
                        if (listAnonymAdr1[i].StartIndex > tmpAddressIndex)
                        {
                            if ((tmpAddressIndex + tmpAddress.Length) >= listAnonymAdr1[i].StartIndex)
                                addAdressToList = false;
                        }
                        if (listAnonymAdr1[i].StartIndex < tmpAddressIndex)
                        {
                            if ((listAnonymAdr1[i].StartIndex + listAnonymAdr1[i].Lenght) > tmpAddressIndex)
                                addAdressToList = false;
                        }
                    }
                    if (addAdressToList)
                    {
                        AddAddressToList(tmpAddress, tmpAddressIndex, ref listAnonymAdr1);
                    }
                }
            }


            // for adresses from listAnonymAdr2 check if appropriate complete address was found in listAnonymAdr1
            foreach (var itemAnonymAdr2 in listAnonymAdr2)
            {
                if (!AddressWithNumber(itemAnonymAdr2.Name))
                {
                    for (int index = 0; index < listAnonymAdr1.Count; index++)
                    {
                        if (secondAddressFollowsFirst(listAnonymAdr1[index], itemAnonymAdr2))
                        {
                            var tmpString = inputText.Substring(listAnonymAdr1[index].StartIndex);

                            var match =
                                Regex.Match(tmpString,
                                            @"(" + Regex.Escape(listAnonymAdr1[index].Name) + @"(\,*\s+|\s*[–-]\s*)" +
                                            Regex.Escape(itemAnonymAdr2.Name) + ")");
                            if (match.Success && match.Index == 0)
                            {
                                var tmpAddress = match.ToString().Trim();
                                tmpAddress=tmpAddress.TrimEnd(charsToTrim);

                                listAnonymAdr1[index] = new AnonymAddress
                                {
                                    Name = tmpAddress,
                                    StartIndex = listAnonymAdr1[index].StartIndex,
                                    Lenght = tmpAddress.Length
                                };

                                break;
                            }
                        }
                    }
                }
            }


            //find adresses in forms: address1#, address2#, district ## or address1#, address2#
            foreach (var itemAnonymAdr2 in listAnonymAdr2)
            {
                if (!AddressWithNumber(itemAnonymAdr2.Name))
                {
                    for (int index = 0; index < listAnonymAdr1.Count; index++)
                    {
                        if (secondAddressFollowsFirst(itemAnonymAdr2, listAnonymAdr1[index]))
                        {
                            string tmpString = inputText.Substring(itemAnonymAdr2.StartIndex);
                            Match match = Regex.Match(tmpString, $"({Regex.Escape(itemAnonymAdr2.Name)}\\,*\\s+{Regex.Escape(listAnonymAdr1[index].Name)})");
                            if (match.Success && match.Index == 0)
                            {
                                string tmpAddress = match.ToString().Trim();
                                tmpAddress=tmpAddress.TrimEnd(charsToTrim);

                                listAnonymAdr1[index] = new AnonymAddress
                                {
                                    Name = tmpAddress,
                                    StartIndex = itemAnonymAdr2.StartIndex,
                                    Lenght = tmpAddress.Length
                                };

                                break;
                            }
                        }
                    }
                }
            }

            //joins complete addresses which directly follow each other
            for (int i = 0; i < listAnonymAdr1.Count; i++)
            {
                for (int j = 0; j < listAnonymAdr1.Count; j++)
                {
                    if (i != j && secondAddressFollowsFirst(listAnonymAdr1[i], listAnonymAdr1[j]))
                    {
                        var tmpString = inputText.Substring(listAnonymAdr1[i].StartIndex);
                        var match =
                            Regex.Match(tmpString,
                                        @"(" + Regex.Escape(listAnonymAdr1[i].Name) + @"(\,*\s+|\s*[–-]\s*)" +
                                        Regex.Escape(listAnonymAdr1[j].Name) + ")");
                        if (match.Success && match.Index == 0)
                        {
                            var tmpAddress = match.ToString().Trim();
                            tmpAddress = tmpAddress.TrimEnd(charsToTrim);

                            listAnonymAdr1[i] = new AnonymAddress
                            {
                                Name = tmpAddress,
                                StartIndex = listAnonymAdr1[i].StartIndex,
                                Lenght = tmpAddress.Length
                            };

                            j = -1;
                        }
                    }
                }
            }

            //checks all partial (cropped) addresses and keeps only longer ones
            List<bool> boolList = new List<bool>();
            for (int i = 0; i < listAnonymAdr1.Count; i++)
            {
                boolList.Add(true);
            }
            for (int i = 0; i < listAnonymAdr1.Count; i++)
            {
                for (int j = 0; j < listAnonymAdr1.Count; j++)
                {
                    if (i != j && boolList[j])
                    {
                        if (listAnonymAdr1[i].StartIndex >= listAnonymAdr1[j].StartIndex &&
                            listAnonymAdr1[i].StartIndex + listAnonymAdr1[i].Lenght <=
                            listAnonymAdr1[j].StartIndex + listAnonymAdr1[j].Lenght)
                        {
                            boolList[i] = false;
                            break;
                        }
                    }
                }
            }
            // Only the Name is passed on; the positions are thrown away. If the same address
            // appears in several places it is added once per span.
            for (int i = 0; i < listAnonymAdr1.Count; i++)
            {
                if (boolList[i])
                    stringsToReplace.Add(listAnonymAdr1[i].Name);
            }
        }

        //
        //
        // end of find addresses
        //

        private static bool secondAddressFollowsFirst(AnonymAddress a, AnonymAddress b)
        {
            // The second span counts as following the first when it starts 1 to 4 characters after
            // the first one ends. Example: a at 10 with length 8 gives true for b at 19–22, false
            // for b at 18 (directly adjacent) and false for b at 23.
            int distance = b.StartIndex - a.StartIndex;

            if (distance > a.Lenght && distance < a.Lenght + 5)
            {
                return true;
            }

            return false;
        }

        private static bool AddressWithNumber(string address)
        {
            // This is true when digits follow whitespace anywhere or when the string starts with
            // digits followed by whitespace. "Nová 12" and "772 00 Olomouc" are true, while "Nová"
            // and "12a" are false.
            if (Regex.IsMatch(address, @"\s\d+|^\d+\s+", RegexOptions.Compiled))
            {
                return true;
            }

            return false;
        }

        private static void AddAddressToList(string tmpAddress, int startindex, ref List<AnonymAddress> listToAddIn)
        {
            var tmpAnonymAdr = new AnonymAddress
            {
                Name = tmpAddress,
                StartIndex = startindex,
                Lenght = tmpAddress.Length
            };

            listToAddIn.Add(tmpAnonymAdr);
        }

        private static void RemoveJudges(ref List<string> stringsToReplace)
        {
            // Matches are collected in a set first and removed afterwards, because removing from
            // stringsToReplace while enumerating it would throw InvalidOperationException.
            var hsetRemove = new HashSet<string>();
            foreach (var sToReplace in stringsToReplace)
            {
                foreach (var judgesCZCase in hsetJudgesCZ)
                {
                    // A candidate is removed only if it contains a judge-list entry and also
                    // contains "JUDr" or "Mgr". Empty entries are skipped because every string
                    // contains the empty string, so they would otherwise match everything.
                    if (sToReplace.Contains(judgesCZCase))
                    {
                        if (sToReplace.Contains("JUDr") || sToReplace.Contains("Mgr"))
                        {
                            if (!string.IsNullOrEmpty(judgesCZCase))
                            {
                                hsetRemove.Add(sToReplace);
                                break;
                            }
                        }
                    }
                }
            }

            foreach (var sToRemove in hsetRemove)
            {
                stringsToReplace.Remove(sToRemove);
            }
        }

        /// <summary>
        /// The order of the steps matters. Addresses are found and masked first, judges are
        /// filtered right after names, and the white and black lists come last so they act on every
        /// detector's output. Each regex step collects only its named number group, not the label
        /// in front of it.
        /// </summary>
        public static void FindStringsForAnonymization(string inputText, AnonymOptions anonymOptions, List<string> whiteList, List<string> blackList, out List<string> stringsToReplace, out List<string> stringsToSkip)
        {
            List<string> possibleStringsToReplace = new List<string>();
            stringsToSkip = new List<string>();

            if ((anonymOptions & AnonymOptions.Addresses) != 0)
            {
                FindAddresses(inputText, anonymOptions, ref possibleStringsToReplace);
                if (possibleStringsToReplace.Count > 0)
                {
                    // Strings are masked longest first. Each character except CR and LF becomes █,
                    // so the text keeps its length and line breaks, and the name finder no longer
                    // sees street names. inputText is a local copy, so the caller's string is
                    // unchanged.
                    var sortedList = AnonymizerCommon.RemoveDuplicatesAndSortByLengthDescending(ref possibleStringsToReplace);
                    foreach (var s in sortedList)
                    {
                        var replaceString = Regex.Replace(s, @"[^\r\n]", "█");
                        inputText = Regex.Replace(inputText, Regex.Escape(s), replaceString);
                    }
                }
            }
            // SkipCourtAddresses should be enabled if only Addresses to skip are set in Anonymoptions
            if ((anonymOptions & AnonymOptions.SkipCourtAddresses) != 0)
            {
                // This filter works only on the candidate list; court addresses already masked in
                // inputText stay masked for the later steps. Each entry is trimmed before the
                // substring test.
                foreach (var address in hsetCourtAddressesToSkip)
                {
                    for (int index = possibleStringsToReplace.Count - 1; index >= 0; index--)
                    {
                        if (possibleStringsToReplace[index].Contains(address.Trim()))
                        {
                            possibleStringsToReplace.RemoveAt(index);
                        }
                    }
                }
            }

            if ((anonymOptions & AnonymOptions.Names) != 0)
            {
                AnonymizerCommon.FindNames(inputText, ref possibleStringsToReplace, in hsetFirstNamesCZ, in dictAllNamesCZ, in hsetUniversityDegreeAfterCZ, in hsetTitlesWithDotCZ, in hsetAllSingleNames1, in hsetAllSingleNames5, (anonymOptions & AnonymOptions.SingleNames) != 0);
            }

            // names of judges are removed from strings to replace, so they stay in the text
            if ((anonymOptions & (AnonymOptions.Names|AnonymOptions.SkipNamesOfJudges)) ==
                (AnonymOptions.Names|AnonymOptions.SkipNamesOfJudges))
            {
                // This runs only when both Names and SkipNamesOfJudges are set. It runs before the
                // number detectors, so their results are never checked against the judge list.
                RemoveJudges(ref possibleStringsToReplace);
            }

            if ((anonymOptions & AnonymOptions.RCs) != 0)
            {
                // RCs with the backslash
                foreach (Match match in Regex.Matches(inputText, @"(R\.*Č\.*|rodné\s+číslo)\:*\s*(?<number>\d{6}/?\d{3,4})",
                                                      RegexOptions.Compiled | RegexOptions.IgnoreCase))
                {
                    possibleStringsToReplace.Add(match.Groups["number"].Value);
                }
            }

            // Date of birth in format: xx month year
            if ((anonymOptions & AnonymOptions.DateOfBirth) != 0)
            {
                string xDateString =
                    @"(\d+\.\s*(\d+\.|ledna|února|března|dubna|května|června|července|srpna|září|října|listopadu|prosince|leden|únor|březen|duben|květen|červen|červenec|srpen|září|říjen|listopad|prosinec)\s*\d+)";
                string regExString2 =
                    @"(nar\.*|narozen|zemřel|narozeného|zemřelého|narozený|zemřelý|narození|zemření|úmrtí|narozena|zemřela|narozená|zemřelá|narozeno|zemřelo|narození|úmrtí|narozeným|zemřelým|narozenou|zemřelou|narozenému|zemřelému|narozené|zemřelé)(\s+dne)*";

                // Group 3 is the outer date group of xDateString. Groups 1 and 2 are the keyword
                // and the optional "dne", so editing either pattern shifts the index. Examples:
                // "narozen dne 5. května 1980" gives "5. května 1980", and "nar. 1.2.1980" gives
                // "1.2.1980".
                foreach (Match match in Regex.Matches(inputText, regExString2 + @"\s" + xDateString,
                                                      RegexOptions.Compiled | RegexOptions.IgnoreCase))
                {
                    possibleStringsToReplace.Add(match.Groups[3].Value);
                }
            }

            // Id cards numbers
            if ((anonymOptions & AnonymOptions.IdCardsNumbers) != 0)
            {
                // After the label, exactly nine digits are taken, with no boundary after them, so
                // a longer run of digits gives its first nine. Passport numbers need the colon in
                // "pasu:" and take eight digits.
                foreach (Match match in Regex.Matches(inputText, @"\b(op:?|průkaz:?|průkazu:?)\s+(?<number>\d{9})",
                                                      RegexOptions.Compiled | RegexOptions.IgnoreCase))
                {
                    possibleStringsToReplace.Add(match.Groups["number"].Value);
                }

                // passport numbers
                foreach (Match match in Regex.Matches(inputText, @"\b(pasu:)\s+(?<number>\d{8})",
                                                      RegexOptions.Compiled | RegexOptions.IgnoreCase))
                {
                    possibleStringsToReplace.Add(match.Groups["number"].Value);
                }
            }

            if ((anonymOptions & AnonymOptions.PhoneNumbers) != 0)
            {
                // One label can be followed by several numbers. Each number has an optional
                // +420/00420 prefix and nine digits separated by spaces or hyphens, so "tel: 123
                // 456 789, 987 654 321" is captured as one string with the trailing comma trimmed.
                foreach (Match match in Regex.Matches(inputText, @"(fax\.?\:?|tel\.?\:?|telefon\:?)\s*(?<number>((\+420|00420)?(\d\s*-*){8}\d\,*\s*)+)", RegexOptions.Compiled | RegexOptions.IgnoreCase))
                {
                    possibleStringsToReplace.Add(match.Groups["number"].Value.Trim().TrimEnd(','));
                }
                // This finds unlabelled international numbers: +42 or 0042 followed by ten digits
                // that may contain spaces, such as "+420 123 456 789". The match is
                // case-sensitive.
                foreach (Match match in Regex.Matches(inputText, @"(?<number>(\+42|0042)(\d\s*){9}\d)", RegexOptions.Compiled))
                {
                    possibleStringsToReplace.Add(match.Groups["number"].Value);
                }
            }

            if ((anonymOptions & AnonymOptions.ICandDICNumbers) != 0)
            {
                // Eight digits after "CZ", with optional spaces between them. The second pattern
                // takes eight digits after an IČ or IČO label.
                foreach (Match match in Regex.Matches(inputText, @"\b(?<number>CZ\s*\d(\d\s*){6}\d)",
                                                      RegexOptions.Compiled | RegexOptions.IgnoreCase))
                {
                    possibleStringsToReplace.Add(match.Groups["number"].Value.Trim());
                }

                foreach (Match match in Regex.Matches(inputText, @"\b(IČ:?|IČO:?)\s*(?<number>\d(\d\s*){6}\d)",
                                                      RegexOptions.Compiled | RegexOptions.IgnoreCase))
                {
                    possibleStringsToReplace.Add(match.Groups["number"].Value);
                }
            }

            if ((anonymOptions & AnonymOptions.DataBoxNumbers) != 0)
            {
                // Exactly seven letters or digits after the label; the word boundary rejects
                // longer runs. The match ignores case.
                foreach (Match match in Regex.Matches(inputText, @"(schránka\s+číslo:?|schránky:?)\s+(?<number>[a-z0-9]{7})\b",
                                                      RegexOptions.Compiled | RegexOptions.IgnoreCase))
                {
                    possibleStringsToReplace.Add(match.Groups["number"].Value);
                }
            }

            if ((anonymOptions & AnonymOptions.MarkedText) != 0)
            {
                // Marked text and e-mails are found by AnonymizerCommon. They run on the masked
                // text, so they cannot match inside an address already found.
                AnonymizerCommon.FindMarkedText(inputText, ref possibleStringsToReplace);
            }

            if ((anonymOptions & AnonymOptions.Emails) != 0)
            {
                AnonymizerCommon.FindEmails(inputText, ref possibleStringsToReplace);
            }

            if ((anonymOptions & AnonymOptions.useWhiteList) != 0)
            {
                // The white list is given the masked text as well as the candidates.
                AnonymizerCommon.ApplyWhiteList(inputText, ref possibleStringsToReplace, whiteList);

            }
            if ((anonymOptions & AnonymOptions.useBlackList) != 0)
            {
                AnonymizerCommon.ApplyBlackList(ref possibleStringsToReplace, blackList);
            }

            // The combined list returned by AnonymizerCommon becomes the out parameter.
            // stringsToSkip is returned as the empty list it was set to at the start.
            stringsToReplace = AnonymizerCommon.RemoveDuplicatesAndSortByLengthDescending(ref possibleStringsToReplace);
        }

        
        public static List<string> ReadRegexsFromFile(string inputFileName)
        {
            // Returns whatever the common implementation reads; no Czech-specific handling is
            // added here.
            return AnonymizerCommon.ReadRegexsFromFile(inputFileName);
        }
    }
}
