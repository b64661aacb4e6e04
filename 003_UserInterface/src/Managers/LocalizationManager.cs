using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace UserInterface.Managers
{
    /// <summary>
    /// A key and value pair used to format a localized string
    /// </summary>
    public class ParseValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public ParseValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    public class LocalizationManager
    {
        /// <summary>
        /// Flags to apply changes to a number for localization
        /// </summary>
        [Flags]
        private enum NumberOperations
        {
            None = 0,
            Abs = 1, //<! Represents the absolut value of a number
            Percent = 2, //<! Formats the number as a percentage
            /// <summary>
            /// Integers subtract from 100 and floats from 1, so 30 becomes 70 and 0.3 becomes 0.7.
            /// </summary>
            PercentageRemainder = 4, //<! Subtracts the number from 100, or from 1 for fractional values
        }

        #region Attributes

        /// <summary>
        /// LocalizationComponent reference
        /// </summary>
        public static GameLocalizationComponent LocalizationComponent { get; set; }
        /// <summary>
        /// LocalizationFormatterComponent reference
        /// </summary>
        public static LocalizationFormatterComponent LocalizationFormatter { get; set; }

        /// <summary>
        /// Retrieve the current language selected
        /// </summary>
        public static LanguageInfo CurrentLanguage { get { return LocalizationComponent.Language; } }

        /// <summary>
        /// Is changing language flag
        /// </summary>
        public static bool IsChangingLanguage { get; set; }

        /// <summary>
        /// Getting a String from the Localization Table, from the given stringID
        /// </summary>
        /// <param name="stringID">stringID from the Localization Table</param>
        public static string FromStringID(string stringID)
        {
            if (LocalizationComponent == null)
            {
                // Without a localization component the raw ID is returned, which IsStringValid
                // treats as invalid.
                return stringID;
            }
            LocId id = stringID;
            return LocalizationComponent.FormatString(id);
        }
        /// <summary>
        /// Getting a String from the Localization Table, with params from the given stringID
        /// </summary>
        /// <param name="stringID">stringID from the Localization Table</param>
        /// <param name="values">LocalizationManager List values to change on the Localization Table</param>
        /// <returns></returns>
        public static string ParseStringID(string stringID, Dictionary<string, object> values)
        {
            if (LocalizationComponent == null)
            {
                return stringID;
            }

            // Format initial into string
            string formatted = LocalizationComponent.FormatString(stringID, values.ToDictionary(x => x.Key, x => x.Value));
            
            // Format percentage strings
            int firstBracket = formatted.IndexOf("{");
            while(firstBracket >= 0)
            {
                // Skips a brace too close to the end to hold a marker, a name and a closing brace,
                // such as "{%".
                if (firstBracket < formatted.Length - 2 && formatted.IndexOf('}', firstBracket) >= 0) //{#%}
                {
                    // Takes the whole token from "{" through the next "}", such as "{+%damage}".
                    string fullValue = formatted.Substring(firstBracket, (formatted.IndexOf('}', firstBracket) - firstBracket + 1));
                    // Modifier symbols sit between the brace and the first letter; the name runs
                    // from that letter up to the closing brace.
                    int firstLetterIndex = fullValue.FindIndex(x => char.IsLetter(x));
                    string identifier = firstLetterIndex >= 0 ? fullValue.Substring(firstLetterIndex, fullValue.Length - firstLetterIndex - 1) : null;
                    // Only tokens whose name is a passed key are rewritten; any other brace is
                    // left in the text and the scan moves on.
                    if (identifier != null && values.ContainsKey(identifier))
                    {
                        NumberOperations operations = NumberOperations.None;
                        // Starts at 1 to skip the brace; characters other than '+', '%' and '~'
                        // are ignored.
                        for (int i = 1; i < firstLetterIndex; i++)
                        {
                            switch (fullValue[i])
                            {
                                case '+':
                                    operations |= NumberOperations.Abs;
                                    continue;
                                case '%':
                                    operations |= NumberOperations.Percent;
                                    continue;
                                case '~':
                                    operations |= NumberOperations.PercentageRemainder;
                                    continue;
                            }
                        }

                        var temp = values[identifier];
                        // Order matters: absolute value comes first, then the remainder, then
                        // percent. For an int -30 with "+~", 30 becomes 70.
                        if(operations.HasFlag(NumberOperations.Abs))
                        {
                            if (temp is int || temp is long)
                            {
                                // long values pass through Convert.ToInt32, so a long outside the
                                // int range throws OverflowException here.
                                temp = GameMath.Abs(Convert.ToInt32(temp));
                            }
                            else if (temp is float || temp is double)
                            {
                                temp = GameMath.Abs(Convert.ToSingle(temp));
                            }

                        }

                        if(operations.HasFlag(NumberOperations.PercentageRemainder))
                        {
                            if (temp is int || temp is long)
                            {
                                temp = 100 - Convert.ToInt32(temp);
                            }
                            else if (temp is float || temp is double)
                            {
                                temp = 1 - Convert.ToSingle(temp);
                            }
                        }

                        string formattedNumber;
                        if(operations.HasFlag(NumberOperations.Percent))
                        {
                            if (temp is int || temp is long)
                            {
                                // The sign is added separately and the percentage formatter gets
                                // the magnitude, so a negative remainder such as 100 - 130 shows
                                // as "-" plus 30 formatted.
                                formattedNumber = (Convert.ToInt32(temp) < 0 ? "-" : "") + LocalizationComponent.FormatPercentage(Math.Abs(Convert.ToInt32(temp)));
                            }
                            else if (temp is float || temp is double)
                            {
                                formattedNumber = (Convert.ToSingle(temp) < 0 ? "-" : "") + LocalizationComponent.FormatPercentage(Math.Abs(Convert.ToSingle(temp)));
                            }
                            else
                            {
                                // Values that are not int, long, float or double go to the
                                // formatter unchanged, including the strings produced by the
                                // ParseValue overload.
                                formattedNumber = LocalizationComponent.FormatPercentage(temp);
                            }
                        }
                        else
                        {
                            formattedNumber = LocalizationComponent.FormatNumber(temp);
                        }
                        // Replace rewrites every copy of the same token, so repeated placeholders
                        // are all formatted in one pass.
                        formatted = formatted.Replace(fullValue, formattedNumber);
                    }
                }
                // The search resumes after the current position in the updated text, so a
                // formatted number that contains "{" can itself be scanned.
                firstBracket = formatted.IndexOf('{', firstBracket + 1);
            }
            return formatted;
        }
        /// <summary>
        /// Getting a String from the Localization Table, with params from the given stringID
        /// </summary>
        /// <param name="stringID">stringID from the Localization Table</param>
        /// <param name="values">LocalizationManager List values to change on the Localization Table</param>
        /// <returns></returns>
        public static string ParseStringID(string stringID, params ParseValue[] values)
        {
            // Values become strings, so the numeric modifiers above never apply through this
            // overload, and duplicate keys make ToDictionary throw.
            return ParseStringID(stringID, values.ToDictionary(x => x.Key, x => (object)x.Value));
        }
        /// <summary>
        /// Getting a String from the Localization Table, with params from the given stringID
        /// </summary>
        /// <param name="stringID">stringID from the Localization Table</param>
        /// <param name="values">LocalizationManager List values to change on the Localization Table</param>
        /// <returns></returns>
        public static string ParseStringID(string stringID, params object[] values)
        {
            if (LocalizationComponent == null)
            {
                return stringID;
            }
            LocId id = stringID;
            return LocalizationComponent.FormatString(id, values);
        }

        public static bool IsStringValid(string stringID)
        {
            // Depends on FromStringID returning the ID unchanged for an unknown entry, so a
            // translation equal to its own ID also reads as invalid.
            return FromStringID(stringID) != stringID;
        }
        
        /// <summary>
        /// Get a list of string IDs that start with the given filter and the same file name
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static List<string> StringIdsListContainsFilter(string tableId,string filter)
        {
            int totalStrings = LocalizationComponent.CountIdsThatContainsFilter(tableId,filter);
            List<string> list = new List<string>();
            for (int index = 0; index < totalStrings; index++)
            {
                // Builds IDs numbered from 1, such as "table.filter_1" through "table.filter_N";
                // this assumes the table numbers its entries contiguously.
                list.Add(tableId + "." + $"{filter}_" + (index + 1));
            }

            return list;
        }

        public static QuestionMarkData GetHintStringIdsList(string hintId)
        {
            return LocalizationComponent.World.GetGameDatabase().GetQuestionMarkData(hintId);
        }

        /// <summary>
        /// Retrieves a name with font name encoded into the string.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ApplyFontAsLengthEncode(string name)
        {
            return LocalizationComponent.ApplyFontAsLengthEncode(name) ?? name;
        }

        /// <summary>
        /// Retrieves a corrected string that applies ideal font for the given name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ApplyIdealFont(string name)
        {
            return LocalizationFormatter?.ApplyIdealFont(name, GameLocalizationFormatterComponent.CheckTurkishCharacters) ??
                   name;
        }

        public static string GetWebLanguageCode(string code)
        {
            // Maps short codes to web locale tags regardless of case; any other code is returned
            // with its original casing.
            switch (code.ToLower())
            {
                case "zh":
                    return "zh-hans";
                case "pt":
                    return "pt-br";
                case "zt":
                    return "zh-hant";
                default:
                    return code;
            }
        }

        #endregion
    }
}
