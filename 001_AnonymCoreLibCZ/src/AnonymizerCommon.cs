using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AnonymCoreLibCommon
{
    public static class AnonymizerCommon
    {
        // longer strings come first, so they are replaced before the strings they contain
        public static List<string> RemoveDuplicatesAndSortByLengthDescending(ref List<string> stringsToReplace)
        {
            return stringsToReplace.Where(s => !string.IsNullOrEmpty(s)).Distinct().OrderByDescending(s => s.Length).ToList();
        }

        private static string Alternatives(IEnumerable<string> strings)
        {
            return "(?:" + string.Join("|", strings.Where(s => !string.IsNullOrEmpty(s)).OrderByDescending(s => s.Length).Select(Regex.Escape)) + ")";
        }

        // allnames.1 and allnames.5 hold surnames in the 1st (nominative) and the 5th (vocative) grammatical case,
        // the forms in which a person is named or addressed: only a found surname in one of them starts the search
        // for its case forms (allnames.json) standing alone elsewhere in the text
        public static void FindNames(string inputText, ref List<string> stringsToReplace, in HashSet<string> firstNames,
                                     in Dictionary<string, List<string>> allNames, in HashSet<string> degreesAfter,
                                     in HashSet<string> titlesWithDot, in HashSet<string> singleNames1,
                                     in HashSet<string> singleNames5, bool singleNames)
        {
            string regExString = $@"(?<!\w)({Alternatives(titlesWithDot)}\s*)*({Alternatives(firstNames)}\s+)+(?<surname>\p{{Lu}}\p{{Ll}}+)" +
                                 $@"(\,?\s*{Alternatives(degreesAfter)}(?!\w))*";
            var foundNames = new List<string>();
            var surnames = new HashSet<string>();
            foreach (Match match in Regex.Matches(inputText, regExString))
            {
                foundNames.Add(match.Value);
                surnames.Add(match.Groups["surname"].Value);
            }
            stringsToReplace.AddRange(foundNames);
            if (!singleNames)
                return;

            // the found names are blanked, so that only surnames standing alone are found
            string textWithoutNames = inputText;
            foreach (var name in foundNames.OrderByDescending(n => n.Length))
                textWithoutNames = textWithoutNames.Replace(name, new string(' ', name.Length));

            foreach (var surname in surnames)
            {
                if (!singleNames1.Contains(surname) && !singleNames5.Contains(surname))
                    continue;
                foreach (var names in allNames)
                {
                    if (names.Key != surname && !names.Value.Contains(surname))
                        continue;
                    foreach (var form in names.Value.Append(names.Key))
                    {
                        if (Regex.IsMatch(textWithoutNames, $@"(?<!\w){Regex.Escape(form)}(?!\w)"))
                            stringsToReplace.Add(form);
                    }
                }
            }
        }

        // the writer marks text to anonymize by putting it between two # on one line: #Horní Lhota#
        public static void FindMarkedText(string inputText, ref List<string> stringsToReplace)
        {
            foreach (Match match in Regex.Matches(inputText, @"#(?<text>[^#\r\n]+)#"))
                stringsToReplace.Add(match.Groups["text"].Value.Trim());
        }

        public static void FindEmails(string inputText, ref List<string> stringsToReplace)
        {
            foreach (Match match in Regex.Matches(inputText, @"[\w.+-]+@[\w-]+(\.[\w-]+)+"))
                stringsToReplace.Add(match.Value);
        }

        // white list entries are regular expressions of what is never anonymized
        public static void ApplyWhiteList(string inputText, ref List<string> stringsToReplace, List<string> whiteList)
        {
            foreach (var entry in whiteList.Where(e => !string.IsNullOrEmpty(e)))
            {
                foreach (Match match in Regex.Matches(inputText, entry))
                    stringsToReplace.RemoveAll(s => match.Value.Contains(s));
            }
        }

        // black list entries are strings that are always anonymized
        public static void ApplyBlackList(ref List<string> stringsToReplace, List<string> blackList)
        {
            stringsToReplace.AddRange(blackList.Where(e => !string.IsNullOrEmpty(e)));
        }

        public static List<string> ReadRegexsFromFile(string inputFileName)
        {
            return File.ReadAllLines(inputFileName, Encoding.UTF8).Where(l => !string.IsNullOrEmpty(l)).ToList();
        }
    }
}
