// Stand-in for the Coherent UI renderer (an HTML renderer for Unity), not a renderer: nothing is
// drawn. The binding side: what a page's script sends (numbers, strings, JSON objects) is turned
// into the .NET types of the handler that the application bound.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Coherent.UI.Binding
{
    public static partial class PageValues
    {
        /// <summary>
        /// Splits what a page sends into values, each with where it starts in the text: a JSON object
        /// or array runs to its closing bracket, a "quoted" string to its closing quote, any other
        /// value to the next space. A JSON object or array stays as its text.
        /// </summary>
        public static List<KeyValuePair<int, string>> Split(string pText)
        {
            var lValues = new List<KeyValuePair<int, string>>();
            int i = 0;
            while (i < pText.Length)
            {
                if (char.IsWhiteSpace(pText[i])) { i++; continue; }
                int lStart = i;
                if (pText[i] == '{' || pText[i] == '[')
                {
                    int lDepth = 0;
                    bool lInString = false;
                    for (; i < pText.Length; i++)
                    {
                        char c = pText[i];
                        if (lInString) { if (c == '\\') i++; else if (c == '"') lInString = false; }
                        else if (c == '"') lInString = true;
                        else if (c == '{' || c == '[') lDepth++;
                        else if ((c == '}' || c == ']') && --lDepth == 0) { i++; break; }
                    }
                }
                else if (pText[i] == '"')
                {
                    for (i++; i < pText.Length && pText[i] != '"'; i++) if (pText[i] == '\\') i++;
                    i = Math.Min(i + 1, pText.Length);
                }
                else
                {
                    while (i < pText.Length && !char.IsWhiteSpace(pText[i])) i++;
                }
                lValues.Add(new KeyValuePair<int, string>(lStart, pText.Substring(lStart, i - lStart)));
            }
            return lValues;
        }

        /// <summary>
        /// One value as the page wrote it, to the type that the handler takes: a "quoted" string is
        /// unquoted, a JSON object or array given to a string is its text, an integer may be 0x hex,
        /// an enum is taken by name or number; for object, a number, true/false, null or a string.
        /// </summary>
        public static object ToType(string pValue, Type pType)
        {
            string lText = pValue;
            bool lQuoted = pValue.Length >= 2 && pValue[0] == '"' && pValue[pValue.Length - 1] == '"';
            if (lQuoted) lText = Unquote(pValue);
            if (pType == typeof(string)) return lText;
            if (pType == typeof(object))
            {
                if (lQuoted) return lText;
                if (lText == "null") return null;
                if (lText == "true" || lText == "false") return lText == "true";
                if (int.TryParse(lText, NumberStyles.Integer, CultureInfo.InvariantCulture, out int lInt)) return lInt;
                if (double.TryParse(lText, NumberStyles.Float, CultureInfo.InvariantCulture, out double lDouble)) return lDouble;
                return lText;
            }
            var lType = Nullable.GetUnderlyingType(pType) ?? pType;
            if (lText == "null" && (!lType.IsValueType || lType != pType)) return null;
            if (lType.IsEnum) return Enum.Parse(lType, lText, true);
            if (lType == typeof(bool)) return bool.Parse(lText);
            if (lText.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && lType.IsPrimitive)
                return Convert.ChangeType(Convert.ToInt64(lText.Substring(2), 16), lType, CultureInfo.InvariantCulture);
            return Convert.ChangeType(lText, lType, CultureInfo.InvariantCulture);
        }

        /// <summary>A value given from C# to the type that the handler takes (text is read as the page would send it).</summary>
        public static object ToType(object pValue, Type pType)
        {
            if (pValue == null || pType.IsInstanceOfType(pValue)) return pValue;
            if (pValue is string lText) return ToType(lText, pType);
            var lType = Nullable.GetUnderlyingType(pType) ?? pType;
            if (lType.IsEnum) return Enum.ToObject(lType, pValue);
            return Convert.ChangeType(pValue, lType, CultureInfo.InvariantCulture);
        }

        /// <summary>The text of a JSON string, without its quotes and escapes.</summary>
        public static string Unquote(string pValue)
        {
            var lText = new StringBuilder();
            for (int i = 1; i < pValue.Length - 1; i++)
            {
                char c = pValue[i];
                if (c != '\\' || i + 1 >= pValue.Length - 1) { lText.Append(c); continue; }
                c = pValue[++i];
                switch (c)
                {
                    case 'n': lText.Append('\n'); break;
                    case 'r': lText.Append('\r'); break;
                    case 't': lText.Append('\t'); break;
                    case 'b': lText.Append('\b'); break;
                    case 'f': lText.Append('\f'); break;
                    case 'u':
                        if (i + 4 < pValue.Length - 1) { lText.Append((char)Convert.ToInt32(pValue.Substring(i + 1, 4), 16)); i += 4; }
                        break;
                    default: lText.Append(c); break;
                }
            }
            return lText.ToString();
        }
    }
}
