// Stand-in of the engine core: languages, string ids and the formatter behind World.LocalizationFormatter (string tables from JSON files).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public interface INativeReference
	{
		IntPtr Self { get; }
	}

	public enum SetLanguageResult
	{
		Success,
		SameLanguage,
		Failed,
	}

	public enum LocDirection
	{
		LeftToRight,
		RightToLeft,
	}

	public enum LocAlignment
	{
		Left,
		Center,
		Right,
	}

	public class LanguageInfo
	{
		LanguageInfo(string code, string exonym, string endonym, string cultureName, bool supported = true)
		{
			LanguageCode = code;
			Exonym = exonym;
			Endonym = endonym;
			CultureName = cultureName;
			Supported = supported;
		}

		public string LanguageCode { get; }
		public string Exonym { get; }
		public string Endonym { get; }
		public string CultureName { get; }
		public bool Supported { get; set; }
		public CultureInfo CultureInfo => CultureInfo.GetCultureInfo(CultureName);

		public static readonly LanguageInfo English = new LanguageInfo("en", "English", "English", "en-US");
		public static readonly LanguageInfo French = new LanguageInfo("fr", "French", "Français", "fr-FR");
		public static readonly LanguageInfo German = new LanguageInfo("de", "German", "Deutsch", "de-DE");
		public static readonly LanguageInfo Spanish = new LanguageInfo("es", "Spanish", "Español", "es-ES");
		public static readonly LanguageInfo Italian = new LanguageInfo("it", "Italian", "Italiano", "it-IT");
		public static readonly LanguageInfo Portuguese = new LanguageInfo("pt", "Portuguese", "Português", "pt-BR");
		public static readonly LanguageInfo Russian = new LanguageInfo("ru", "Russian", "Русский", "ru-RU");
		public static readonly LanguageInfo Japanese = new LanguageInfo("ja", "Japanese", "日本語", "ja-JP");
		public static readonly LanguageInfo Korean = new LanguageInfo("ko", "Korean", "한국어", "ko-KR");
		public static readonly LanguageInfo ChineseSimplifiedMandarin = new LanguageInfo("zh", "Chinese (Simplified)", "简体中文", "zh-CN");
		public static readonly LanguageInfo ChineseTraditionalCantonese = new LanguageInfo("zt", "Chinese (Traditional)", "繁體中文", "zh-TW");
		public static readonly LanguageInfo ArabicModernStandard = new LanguageInfo("ar", "Arabic", "العربية", "ar-SA");
		public static readonly LanguageInfo Thai = new LanguageInfo("th", "Thai", "ไทย", "th-TH");
		public static readonly LanguageInfo Turkish = new LanguageInfo("tr", "Turkish", "Türkçe", "tr-TR");

		public static readonly List<LanguageInfo> Languages = new List<LanguageInfo>
		{
			English, French, German, Spanish, Italian, Portuguese, Russian, Japanese, Korean,
			ChineseSimplifiedMandarin, ChineseTraditionalCantonese, ArabicModernStandard, Thai, Turkish,
		};

		public static LanguageInfo FindLanguage(string languageCode, LanguageInfo fallback)
		{
			return Languages.FirstOrDefault(x => string.Equals(x.LanguageCode, languageCode, StringComparison.OrdinalIgnoreCase)) ?? fallback;
		}

		public override string ToString() => LanguageCode;
	}

	public struct Culture
	{
		public Culture(LanguageInfo language, string country)
		{
			Language = language;
			Country = country;
		}

		public LanguageInfo Language { get; }
		public string Country { get; }

		public override string ToString() => $"{Language?.LanguageCode}-{Country}";
	}

	/// <summary>A string id, "table.name": the table is the part before the first dot.</summary>
	public struct LocId
	{
		public LocId(string id) { Id = id ?? ""; }

		public string Id { get; }
		public bool Valid => !string.IsNullOrEmpty(Id);
		public string TableId => Id.Contains('.') ? Id.Substring(0, Id.IndexOf('.')) : "";

		public static implicit operator LocId(string id) => new LocId(id);
		public static implicit operator string(LocId id) => id.Id;

		public override string ToString() => Id;
	}

	/// <summary>Options of one formatting call.</summary>
	public class LocParams
	{
		public static readonly LocParams Default = new LocParams();

		/// <summary>When set, a missing string reads as this text instead of its id.</summary>
		public string Fallback { get; set; }
	}

	/// <summary>
	/// Loads string tables (JSON objects of id to text, one file per table and language:
	/// TablesDirectory/&lt;language code&gt;/&lt;table&gt;.json) and formats text, numbers, dates and durations
	/// for a culture.
	/// </summary>
	[Component("Game Definition/Localization Formatter")]
	public class LocalizationFormatterComponent : Component
	{
		readonly Dictionary<(string, string), StringTable> tables = new Dictionary<(string, string), StringTable>();

		public string TablesDirectory { get; set; }
		public LanguageInfo DefaultLanguage { get; set; } = LanguageInfo.English;
		public List<string> SupportedLanguages { get; set; } = LanguageInfo.Languages.Select(x => x.LanguageCode).ToList();

		public bool IsLanguageSupported(LanguageInfo language) => language != null && SupportedLanguages.Contains(language.LanguageCode);

		#region Tables
		public StringTable GetTable(LanguageInfo language, string tableId)
		{
			lock (tables)
			{
				return tables.TryGetValue((language?.LanguageCode, tableId), out var table) ? table : LoadTable(language, tableId);
			}
		}

		public StringTable LoadTable(LanguageInfo language, string tableId)
		{
			var path = TablesDirectory == null ? null : Path.Combine(TablesDirectory, language.LanguageCode, tableId + ".json");
			if (path == null || !File.Exists(path))
			{
				return null;
			}
			return LoadTable(language, tableId, JToken.Parse(File.ReadAllText(path)));
		}

		public StringTable LoadTable(LanguageInfo language, string tableId, JToken token)
		{
			var table = new StringTable { TableId = tableId };
			foreach (var property in ((JObject)token).Properties())
			{
				table.StringMap[property.Name] = (string)property.Value;
			}
			lock (tables)
			{
				tables[(language.LanguageCode, tableId)] = table;
			}
			return table;
		}

		public bool IsTableLoaded(LanguageInfo language, string tableId)
		{
			lock (tables) return tables.ContainsKey((language?.LanguageCode, tableId));
		}

		/// <summary>Drops the tables of every language but the given one.</summary>
		public void CleanTables(LanguageInfo keep)
		{
			lock (tables)
			{
				foreach (var key in tables.Keys.Where(k => k.Item1 != keep?.LanguageCode).ToList())
				{
					tables.Remove(key);
				}
			}
		}

		public int CountIdsThatContainsFilter(LanguageInfo language, string tableId, string filter)
		{
			return GetTable(language, tableId)?.StringMap.Keys.Count(k => k.Contains(filter)) ?? 0;
		}

		string Lookup(Culture culture, LocId locId, LocParams locParams)
		{
			var table = GetTable(culture.Language ?? DefaultLanguage, locId.TableId);
			if (table != null && table.StringMap.TryGetValue(locId.Id, out var text))
			{
				return text;
			}
			return locParams?.Fallback ?? locId.Id;
		}
		#endregion

		#region Strings
		/// <summary>The text of the id; "{name}" marks are replaced by the dictionary's values.</summary>
		public string FormatString(Culture culture, LocId locId, LocParams locParams, bool mustFormatArguments, Dictionary<string, object> arguments)
		{
			var text = Lookup(culture, locId, locParams);
			if (!mustFormatArguments || arguments == null || arguments.Count == 0)
			{
				return text;
			}
			var sb = new StringBuilder(text);
			foreach (var pair in arguments)
			{
				sb.Replace("{" + pair.Key + "}", FormatArgument(culture, pair.Value));
			}
			return sb.ToString();
		}

		/// <summary>The text of the id; "{0}", "{1}"... are replaced by the arguments in order.</summary>
		public string FormatString(Culture culture, LocId locId, LocParams locParams, bool mustFormatArguments, params object[] arguments)
		{
			var text = Lookup(culture, locId, locParams);
			if (!mustFormatArguments || arguments == null || arguments.Length == 0)
			{
				return text;
			}
			return string.Format(CultureOf(culture), text, arguments.Select(a => (object)FormatArgument(culture, a)).ToArray());
		}

		string FormatArgument(Culture culture, object value)
		{
			switch (value)
			{
				case null: return "";
				case string s: return s;
				case int _:
				case long _:
				case float _:
				case double _:
				case decimal _:
					return FormatNumber(culture, value);
				default: return value.ToString();
			}
		}

		public string ApplyFontFromLanguage(string str, LanguageInfo language) => str;
		public string ApplyFontAsLengthEncode(string str, LanguageInfo language, string font) => str;
		public string ApplyIdealFont(string str, string font) => str;
		public string ApplyIdealFont(string str, bool checkTurkishCharacters) => str;
		public string ApplyVirtualFont(string str, string virtualFont, string font) => str;
		public string ApplyFontSize(string str, int size) => $"<font size=\"{size}\">{str}</font>";
		public string ApplyFontDirection(string str, LocDirection direction) => direction == LocDirection.RightToLeft ? "\u202B" + str + "\u202C" : str;
		public string ApplyFontAlignment(string str, LocAlignment alignment) => $"<p align=\"{alignment.ToString().ToLowerInvariant()}\">{str}</p>";
		public string FormatName(LanguageInfo language, string name) => name?.Trim();
		#endregion

		#region Numbers, dates, durations
		static CultureInfo CultureOf(Culture culture) => (culture.Language ?? LanguageInfo.English).CultureInfo;

		public string FormatNumber(Culture culture, object obj) => Convert.ToDouble(obj, CultureInfo.InvariantCulture).ToString("#,0.##", CultureOf(culture));
		public string FormatNumber(Culture culture, string str) => FormatNumber(culture, double.Parse(str, CultureInfo.InvariantCulture));
		public string FormatNumber(Culture culture, long i) => i.ToString("#,0", CultureOf(culture));
		public string FormatNumber(Culture culture, double f) => f.ToString("#,0.##", CultureOf(culture));
		public string FormatMoney(Culture culture, object obj) => Convert.ToDecimal(obj, CultureInfo.InvariantCulture).ToString("#,0.00", CultureOf(culture));
		public string FormatDate(Culture culture, DateTime date, string format) => date.ToString(format ?? "d", CultureOf(culture));
		public string FormatDate(Culture culture, DateTimeOffset date, string format) => date.ToString(format ?? "d", CultureOf(culture));
		public string FormatDuration(Culture culture, Time duration, int maxNumberOfUnits) => FormatDuration(culture, (TimeSpan)duration, maxNumberOfUnits);

		/// <summary>The largest non-zero units first, at most maxNumberOfUnits of them: "1d 2h", "5m 3s".</summary>
		public string FormatDuration(Culture culture, TimeSpan duration, int maxNumberOfUnits)
		{
			var units = new[] { (duration.Days, "d"), (duration.Hours, "h"), (duration.Minutes, "m"), (duration.Seconds, "s") };
			var parts = units.SkipWhile(u => u.Item1 == 0).Take(maxNumberOfUnits).Where(u => u.Item1 != 0).Select(u => u.Item1 + u.Item2).ToList();
			return parts.Count == 0 ? "0s" : string.Join(" ", parts);
		}
		#endregion
	}
}
