/*
 * Parses tag-style lines such as <command sample="x" /> from text assets, and splits text into
 * lines. Every parsing method is static and works on plain strings. Only the line-split keys live
 * in a lazily created singleton, so a SplitKeys assignment affects every later one-argument
 * SplitText call until Destroy drops the instance. The ref overloads consume what they read, so
 * calling GetTag, GetElementName, GetValue and AnalysisTagEnd in turn walks one line: <command
 * sample="x" /> yields "command", "sample" and "x", leaves " />", and ends empty. The value
 * readers accept a straight quote or the typographic pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prirobex
{
    /// <summary>
    /// <テキストデータ分解
    /// TextAssetの中身を分解するクラス
    /// </summary>
    public class TextAssetAnalysis
    {
        public const string _LINE_COMMENT = "//";
        public const string _COMMAND_PARENTHESIS_START = "<";
        private const string _ELEMENT_DOUBLE_QUOTE_WIN = "\"";
        private const string _ELEMENT_DOUBLE_QUOTE_MAC_BEGIN = "“";
        private const string _ELEMENT_DOUBLE_QUOTE_MAC_END = "”";
        /// <summary>
        /// Order matters: the straight quote is tried first across the whole text, and a
        /// typographic quote is used only when no straight one is found there.
        /// </summary>
        private static readonly string[] _ELEMENT_DOUBLE_QUOTE_PATTERN = { _ELEMENT_DOUBLE_QUOTE_WIN, _ELEMENT_DOUBLE_QUOTE_MAC_BEGIN, _ELEMENT_DOUBLE_QUOTE_MAC_END };
        public const string _COMMAND_PARENTHESIS_SPACE = " ";
        public const string _COMMAND_PARENTHESIS_SHORTCUT_END = "/>";
        public const string _COMMAND_PARENTHESIS_END = ">";
        public const string _ELEMENT_EQUAL = "=";
        /// <summary>
        /// 分割する文字列
        /// </summary>
        private string[] splitKeys_;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TextAssetAnalysis()
        {
            // Defaults to the shared line-break keys; the SplitKeys setter overwrites this
            // singleton value for every later caller.
            this.splitKeys_ = StringUtility.LINE_FEED_CODE_SPLIT_KEYS;
        }

        #region 	プロパティ
        /// <summary>
        /// Created on first access to Instance and dropped by Destroy.
        /// </summary>
        private static TextAssetAnalysis instance_ = null;

        /// <summary>
        /// Instance never returns null, since a missing instance is created here, so the null
        /// checks in SplitKeys always pass.
        /// </summary>
        public static TextAssetAnalysis Instance
        {
            get
            {
                if(instance_ == null)
                {
                    instance_ = new TextAssetAnalysis();
                }
                return instance_;
            }
        }

        public static string[] SplitKeys
        {
            get
            {
                if (TextAssetAnalysis.Instance != null)
                {
                    return TextAssetAnalysis.Instance.splitKeys_;
                }
                return null;
            }
            set
            {
                // A null assignment is ignored and the current keys stay.
                if(TextAssetAnalysis.Instance != null && value != null)
                {
                    TextAssetAnalysis.Instance.splitKeys_ = value;
                }
            }
        }
        #endregion	// プロパティ


        #region 	抽出メソッド
        #region 	TextAsset分割系
        /// <summary>
        /// TAGを含むか
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static bool IsExistText(string line)
        {
            // Returns true as soon as text appears outside a tag. Each pass needs "<" at position
            // 0, then cuts past the next "/>" if there is one anywhere, else past the next ">".
            // For example "<a/><b>" becomes "<b>", then "", giving false, while "<a>x", " <a>" and
            // "<abc" give true. Null or empty input gives false.
            while (!string.IsNullOrEmpty(line))
            {
                // ＜＞の中の要素を探る
                int parenthesisStart = line.IndexOf(_COMMAND_PARENTHESIS_START);
                // ＜＞に含まれていない文字がある場合
                if (0 < parenthesisStart || parenthesisStart < 0)
                {
                    return true;
                }
                line = line.Substring(parenthesisStart + _COMMAND_PARENTHESIS_START.Length);
                int parenthesisShortEnd = line.IndexOf(_COMMAND_PARENTHESIS_SHORTCUT_END);
                // Because "/>" is searched before ">", "<a><b/>" is used up in a single pass, with
                // both tags consumed together.
                if (0 <= parenthesisShortEnd)
                {
                    line = line.Substring(parenthesisShortEnd + _COMMAND_PARENTHESIS_SHORTCUT_END.Length);
                }
                else
                {
                    int parenthesisEnd = line.IndexOf(_COMMAND_PARENTHESIS_END);
                    if (0 <= parenthesisEnd)
                    {
                        line = line.Substring(parenthesisEnd + _COMMAND_PARENTHESIS_END.Length);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 行頭にコメントがある列を削除
        /// </summary>
        /// <param name="lineArray"></param>
        /// <returns></returns>
        public static string[] RemoveCommentLine(string[] lineArray)
        {
            List<string> textList = new List<string>();
            if(lineArray != null)
            {
                for(int index = 0; index < lineArray.Length; index++)
                {
                    // Only lines that start exactly with "//" are removed, so "  //x" is kept; a
                    // null array gives an empty array.
                    if(lineArray[index].IndexOf(_LINE_COMMENT) == 0)
                    {
                        continue;
                    }
                    textList.Add(lineArray[index]);
                }
            }
            return textList.ToArray();
        }

        /// <summary>
        /// 1行からTAG部分を取得
        /// 開始は必ず「＜」
        /// 終了は以下のいずれか
        /// ＞
        /// " "
        /// /＞
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static string AnalysisTag(string line)
        {
            string tag = string.Empty;
            // A line that does not start with "<", including one with leading spaces, yields an
            // empty tag.
            int parenthesisStart = line.IndexOf(_COMMAND_PARENTHESIS_START);
            // 必ず1文字目
            if(parenthesisStart == 0)
            {
                string buf = line.Substring(parenthesisStart + _COMMAND_PARENTHESIS_START.Length);
                int spaceEnd = buf.IndexOf(_COMMAND_PARENTHESIS_SPACE);
                int shortEnd = buf.IndexOf(_COMMAND_PARENTHESIS_SHORTCUT_END);
                int normalEnd = buf.IndexOf(_COMMAND_PARENTHESIS_END);
                int equalStart = buf.IndexOf(_ELEMENT_EQUAL);
                // These three checks leave spaceEnd at the smallest non-negative index among " ",
                // "/>", ">" and "=". For "command sample=..." the space at 7 beats "=" at 14,
                // giving "command", and "br/>" gives "br".
                if (spaceEnd < 0 || (0 <= shortEnd && shortEnd < spaceEnd))
                {
                    spaceEnd = shortEnd;
                }
                if (spaceEnd < 0 || (0 <= normalEnd && normalEnd < spaceEnd))
                {
                    spaceEnd = normalEnd;
                }
                if (spaceEnd < 0 || (0 <= equalStart && equalStart < spaceEnd))
                {
                    spaceEnd = equalStart;
                }
                // If none of the four terminators exists the tag runs to the end of the line.
                tag = spaceEnd < 0 ? buf : buf.Substring(0, spaceEnd);
            }
            return tag;
        }


        /// <summary>
        /// TAGが終了を確認する（">" or "/>"）
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static bool IsAnalysisTagEnd(string line)
        {
            // Returns true only when the trimmed line begins with "/>" or ">": " />" gives true,
            // while "x/>" and an empty line give false.
            string cleanLine = line.Trim();
            int parenthesisShortEnd = cleanLine.IndexOf(_COMMAND_PARENTHESIS_SHORTCUT_END);
            // 先頭に"/>"が見つかった場合
            if (parenthesisShortEnd == 0)
            {
                return true;
            }
            int parenthesisEnd = cleanLine.IndexOf(_COMMAND_PARENTHESIS_END);
            // 先頭に">"が見つかった場合
            if (parenthesisEnd == 0)
            {
                return true;
            }
            parenthesisShortEnd = cleanLine.IndexOf(_COMMAND_PARENTHESIS_SHORTCUT_END);
            if(0 <= parenthesisShortEnd && cleanLine.Length == _COMMAND_PARENTHESIS_SHORTCUT_END.Length)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// TAG終了文字列を取り除く
        /// （">" or "/>"）
        /// 取り除いた後の後続を取得
        /// </summary>
        /// <param name="line"></param>
        public static void AnalysisTagEnd(ref string line)
        {
            // A "/>" anywhere wins over an earlier ">", so "a>b/>c" becomes "c", not "b/>c"; a
            // line with neither is left unchanged.
            int parenthesisShortEnd = line.IndexOf(_COMMAND_PARENTHESIS_SHORTCUT_END);
            // "/>"が見つかった場合
            if (0 <= parenthesisShortEnd)
            {
                line = line.Substring(parenthesisShortEnd + _COMMAND_PARENTHESIS_SHORTCUT_END.Length);
            }
            else
            {
                int parenthesisEnd = line.IndexOf(_COMMAND_PARENTHESIS_END);
                // ">"が見つかった場合
                if (0 <= parenthesisEnd)
                {
                    line = line.Substring(parenthesisEnd + _COMMAND_PARENTHESIS_END.Length);
                }
            }
        }


        /// <summary>
        /// データのみ
        /// "（データ）"を抜き出して
        /// 要素名をリセット
        /// 
        /// 例："<command sample="sample" />"
        /// 
        /// 要素名：sample
        /// TAG名：command
        /// 値：sample
        /// </summary>
        /// <param name="line"></param>
        /// <param name="elementName"></param>
        /// <param name="value"></param>
        public static void AnalysisTagElement(string line, ref string elementName, ref object value)
        {
            // With no requested element, the tag name is the anchor and the first attribute after
            // it is read; with a requested element, only that attribute is read. Either way
            // <command sample="x" /> gives elementName "sample" and value "x".
            string tagName = string.IsNullOrEmpty(elementName) ? AnalysisTag(line) : elementName;
            // A requested element is matched as " name=", so the same letters inside the tag name
            // or an earlier attribute do not count.
            int parenthesisStart = line.IndexOf(string.IsNullOrEmpty(elementName) ? tagName : _COMMAND_PARENTHESIS_SPACE + tagName + _ELEMENT_EQUAL);
            if(parenthesisStart < 0)
            {
                elementName = string.Empty;
                value = null;
                return;
            }
            int index = 0;
            // 現在行が"途中"なので、TAG名以外の部分取得
            string elementBody = line.Substring(parenthesisStart + (string.IsNullOrEmpty(elementName) ? tagName.Length : _COMMAND_PARENTHESIS_SPACE.Length));
            // Splitting on single spaces leaves empty pieces wherever spaces repeat, and the loop
            // skips them, so the first non-empty piece is the attribute.
            string[] eleArray = elementBody.Split(new string[] { _COMMAND_PARENTHESIS_SPACE }, StringSplitOptions.None);
            for(int eleIndex = 0; eleIndex < eleArray.Length; eleIndex++)
            {
                if(string.IsNullOrEmpty(eleArray[eleIndex]))
                {
                    continue;
                }
                // tagName is reused for that piece; if every piece is empty, it keeps the tag name
                // or the requested name.
                tagName = eleArray[eleIndex];
                break;
            }

            // Equalの位置を取得
            index = tagName.IndexOf(_ELEMENT_EQUAL);
            if(0 <= index){
                // A piece without "=", such as "/>" in "<br />", becomes the element name as a
                // whole.
                elementName = tagName.Substring(0, index);
            }
            else
            {
                elementName = tagName;
            }

            string doubleQuote = string.Empty;
            // =の後にはダブルクォートが確実にある
            for(int patIndex = 0; patIndex < _ELEMENT_DOUBLE_QUOTE_PATTERN.Length; patIndex++)
            {
                doubleQuote = _ELEMENT_DOUBLE_QUOTE_PATTERN[patIndex];
                index = elementBody.IndexOf(_ELEMENT_EQUAL + doubleQuote);
                if(0 <= index)
                {
                    break;
                }
            }
            // When no `="` pair is found, value keeps whatever the caller passed in.
            if(0 <= index)
            {
                elementBody = elementBody.Substring(index + _ELEMENT_EQUAL.Length + doubleQuote.Length);
                // A value opened with the typographic opening quote ends at the closing one.
                int parenthesisEnd = elementBody.IndexOf(doubleQuote == _ELEMENT_DOUBLE_QUOTE_MAC_BEGIN ? _ELEMENT_DOUBLE_QUOTE_MAC_END : doubleQuote);
                if (0 <= parenthesisEnd)
                {
                    value = elementBody.Substring(0, parenthesisEnd);
                }
                else
                {
                    // Without a closing quote, the value runs to the first "/>", or else to the
                    // first ">"; if neither is present, it is null.
                    int parenthesisShortEnd = elementBody.IndexOf(_COMMAND_PARENTHESIS_SHORTCUT_END);
                    int parenthesisNormalEnd = elementBody.IndexOf(_COMMAND_PARENTHESIS_END);
                    if (0 <= parenthesisShortEnd)
                    {
                        value = elementBody.Substring(0, parenthesisShortEnd);
                    }
                    else if (0 <= parenthesisNormalEnd)
                    {
                        value = elementBody.Substring(0, parenthesisNormalEnd);
                    }
                    else
                    {
                        Debug.SysLogError("<color=#FFFFFF>想定外なケースです！！");
                        value = null;
                    }
                }
                
            }

            Debug.SysLog(string.Format("elementName:{0}, value:{1}", elementName, value));
        }

        /// <summary>
        /// ELEMENT（要素名）のみ
        /// "="を前半後半に分割して先頭を要素名へ
        /// </summary>
        /// <param name="line"></param>
        public static void AnalysisTagElement(ref string line, ref string elementName)
        {
            // Only the first "=" splits: ` size="a=b"` gives elementName "size" and line `"a=b"`;
            // with no "=", both stay as they were.
            int index = line.IndexOf(_ELEMENT_EQUAL);
            if (0 <= index)
            {
                string buf = line.Substring(0, index);
                elementName = buf.Trim();
                line = line.Substring(index + _ELEMENT_EQUAL.Length);
            }
        }
        #endregion	// TextAsset分割系

        /// <summary>
        /// 文字列を指定部分で分割
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string[] SplitText(string text, StringSplitOptions options = StringSplitOptions.None)
        {
            // Uses the shared SplitKeys, so the result depends on any earlier SplitKeys
            // assignment.
            if (!string.IsNullOrEmpty(text) && TextAssetAnalysis.SplitKeys != null && 0 < TextAssetAnalysis.SplitKeys.Length)
            {
                List<string> textList = new List<string>();
                string[] textArray = text.Split(TextAssetAnalysis.SplitKeys, options);
                textList.AddRange(textArray);
                // The last piece is dropped when it is empty or only \0, so "a\nb\n" and "a\nb"
                // both give ["a","b"].
                if (textList[textList.Count - 1].TrimEnd('\0').Length == 0) textList.RemoveAt(textList.Count - 1);//最終部分は\0が入る
                return textList.ToArray();
            }
            return null;
        }

        /// <summary>
        /// 文字列を指定部分で分割
        /// </summary>
        /// <param name="text"></param>
        /// <param name="splitKey"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static string[] SplitText(string text, string splitKey, StringSplitOptions options = StringSplitOptions.None)
        {
            // Text lacking the key returns null.
            if (!string.IsNullOrEmpty(text) && 0 <= text.IndexOf(splitKey))
            {
                // The shared SplitKeys of the one-argument SplitText are left as they are.
                return text.Split(new string[] { splitKey }, options);
            }
            return null;
        }

        /// <summary>
        /// 文字列を指定部分で分割
        /// </summary>
        /// <param name="text"></param>
        /// <param name="splitKeys"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static string[] SplitText(string text, string[] splitKeys, StringSplitOptions options = StringSplitOptions.None)
        {
            if (!string.IsNullOrEmpty(text) && splitKeys != null && 0 < splitKeys.Length)
            {
                // As with the single-key overload, a trailing empty piece is kept ("a,b," split on
                // "," gives ["a","b",""]). Unlike that overload, text containing none of the keys
                // comes back as a one-element array rather than null.
                return text.Split(splitKeys, options);
            }
            return null;
        }

        /// <summary>
        /// 1行からTAG部分を取得
        /// 開始は必ず「＜」
        /// 終了は以下のいずれか
        /// ＞
        /// " "
        /// /＞
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static string GetTag(string line)
        {
            if(string.IsNullOrEmpty(line)){
                return string.Empty;
            }
            return TextAssetAnalysis.AnalysisTag(line);
        }
        /// <summary>
        /// 1行からTAG部分を取得
        /// 開始は必ず「＜」
        /// 終了は以下のいずれか
        /// ＞
        /// " "
        /// /＞
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static string GetTag(ref string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                return string.Empty;
            }
            string tag = TextAssetAnalysis.AnalysisTag(line);
            if (!string.IsNullOrEmpty(tag))
            {
                // The tag's first occurrence sits right after the leading "<", so line is cut past
                // the tag name and `<command a="1">` becomes ` a="1">`; an empty tag leaves line
                // unchanged.
                int index = line.IndexOf(tag);
                if (0 <= index)
                {
                    line = line.Substring(index + tag.Length);
                }
            }
            return tag;
        }

        /// <summary>
        /// 要素名を取得
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static string GetElementName(ref string line)
        {
            // TAG終了文字かどうか
            if (!TextAssetAnalysis.IsAnalysisTagEnd(line))
            {
                // Elementがない場合がある
                int index = line.IndexOf(_ELEMENT_EQUAL);
                // At a tag end such as " />", nothing is consumed and an empty name is returned.
                // Otherwise the trimmed text before the first "=" is returned and line keeps what
                // follows, so ` sample="x" />` gives "sample" and leaves `"x" />`.
                if (0 <= index)
                {
                    string buf = line.Substring(0, index);
                    buf = buf.Trim();
                    line = line.Substring(index + _ELEMENT_EQUAL.Length);
                    return buf;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 値を取得
        /// </summary>
        /// <param name="line"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        public static object GetValue(string line, string elementName = null)
        {
            // Null or empty input gives string.Empty rather than null, whereas a line without the
            // element gives null.
            if (string.IsNullOrEmpty(line))
            {
                return string.Empty;
            }
            string tagName = string.Empty;
            if(!string.IsNullOrEmpty(elementName))
            {
                tagName = elementName;
            }
            // tagName is a local copy, so the element name found by AnalysisTagElement does not
            // reach the caller.
            object val = null;
            TextAssetAnalysis.AnalysisTagElement(line, ref tagName, ref val);
            return val;
        }

        /// <summary>
        /// 値を取得
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static object GetValue(ref string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                return string.Empty;
            }
            object val = null;
            int index = -1;
            string doubleQuote = string.Empty;
            // =の後にはダブルクォートが確実にある
            for (int patIndex = 0; patIndex < _ELEMENT_DOUBLE_QUOTE_PATTERN.Length; patIndex++)
            {
                doubleQuote = _ELEMENT_DOUBLE_QUOTE_PATTERN[patIndex];
                // The first quote kind found anywhere is used, straight first: in `“a” "b"` the
                // straight pair wins and the value is b.
                index = line.IndexOf(doubleQuote);
                if (0 <= index)
                {
                    break;
                }
            }
            if (0 <= index)
            {
                // line is cut past the opening quote before the closing one is looked for, so with
                // no closing quote that prefix is lost and null is returned; with no quote at all,
                // line is unchanged.
                line = line.Substring(index + doubleQuote.Length);
                // A value opened with the typographic opening quote ends at the closing one.
                string endQuote = doubleQuote == _ELEMENT_DOUBLE_QUOTE_MAC_BEGIN ? _ELEMENT_DOUBLE_QUOTE_MAC_END : doubleQuote;
                int end = line.IndexOf(endQuote);
                if (0 <= end)
                {
                    val = line.Substring(0, end);
                    // Leaves the text after the closing quote, so `"x" />` becomes " />" with
                    // value "x".
                    line = line.Substring(end + endQuote.Length);
                }
            }

            return val;
        }

        #endregion	// 抽出メソッド

        #region 	システムメソッド
        /// <summary>
        /// After Destroy, the next Instance access builds a new instance with the default keys, so
        /// any SplitKeys set earlier are gone.
        /// </summary>
        public static void Destroy()
        {
            if(TextAssetAnalysis.instance_ != null)
            {
                TextAssetAnalysis.instance_.Release();
                TextAssetAnalysis.instance_ = null;
            }
        }

        public void Release()
        {
            // Release alone leaves the instance alive with null keys, so until Destroy runs,
            // SplitKeys returns null and the one-argument SplitText returns null.
            this.splitKeys_ = null;
        }
        #endregion	// システムメソッド
    }
}
