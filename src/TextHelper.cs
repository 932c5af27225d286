/*
 * Lays out rich text into lines by measuring each word's rendered width with a throwaway UI
 * object. SplitRichTextV2 turns the input into words that each carry the style tags open around
 * them, GetWordData or GetWordDataTMP measures them, and the two GetArrangeText methods insert
 * newlines when a line's running width would pass the limit. The legacy-Text path cuts at a line
 * limit with an ellipsis through TruncateWithEllipsis; the TextMeshPro path simply stops output
 * there. AddTextStyle and GetMessageInLightNovelFormat are independent string helpers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using GameindySdk;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TextHelper
{
    /// <summary>
    /// The input is split on this character, and the character itself is dropped from the output.
    /// </summary>
    static readonly char[] SEPARATER = new char[] { '|' };
    /// <summary>
    /// Each of these characters becomes a word of its own and ends the word before it, so spaces
    /// and newlines survive as separately measured items.
    /// </summary>
    static readonly List<char> SPECIAL_CHAR = new List<char>() {
        ' ', '\r', '\n', 'ๆ'
    };
    /// <summary>
    /// Only these tag names are tracked as open styles. Other bracketed pieces fall through to the
    /// content branch.
    /// </summary>
    static readonly List<string> FONT_STYLE_TAGS = new List<string>()
    {
        "b", "i", "u", "s", "color", "size"
    };

    /// <summary>
    /// มีการจัดการ Tag ข้อความซ้อนกันอย่างง่ายๆ
    /// เรารองรับแค่ tag หลักเท่านั้น!!!
    /// </summary>
    public static string GetArrangeText(string fullText, float fixWidth, Font font, int size,
        FontStyle style, float scaleFactor, bool noAutoEnter, bool haveLimitLine = false, int limitLine = 0, bool splitChar = false)
    {
        // Every word is measured once up front; only the list is used here, and the total width is
        // ignored.
        var wordData = TextHelper.GetWordData(font, size, style, fullText, scaleFactor, splitChar);
        var dataList = wordData.Item1;

        if (dataList == null || dataList.Count == 0) { return string.Empty; }
        StringBuilder result = new StringBuilder();
        float lenLine = 0;
        int currentLine = 0;
        // lineStart marks an empty line, so a word wider than fixWidth is placed there instead of
        // forcing another break.
        bool lineStart = true;

        foreach (var data in dataList)
        {
            string word = data.Word;
            float len = data.Len;

            // เจอ \n → ขึ้นบรรทัดใหม่
            if (data.ClearWord.Equals("\n"))
            {
                // Explicit newlines always break and reset the width, even when noAutoEnter is
                // set.
                result.Append("\n");
                lenLine = 0;
                currentLine++;
                lineStart = true;
                continue;
            }

            // ตรวจสอบการขึ้นบรรทัดใหม่อัตโนมัติ
            if (!noAutoEnter && !lineStart && lenLine + len >= fixWidth)
            {
                // Wraps when adding the word would reach or pass fixWidth. For example, with
                // fixWidth 100, a line at 80 and a word of 20, 100 >= 100, so the word moves to
                // the next line.
                result.Append("\n");
                currentLine++;
                lenLine = 0;
                lineStart = true;

                // ตัดช่องว่างหน้าบรรทัด
                word = word.TrimStart(' ');
                len = data.Len;
            }

            // ตรวจสอบเงื่อนไขหลังขึ้นบรรทัดใหม่
            if (haveLimitLine && currentLine >= limitLine)
            {
                // Once the line count reaches limitLine, the text so far, minus a trailing
                // newline, is cut with an ellipsis using the word that didn't fit. With limitLine
                // 2 this happens as the third line would start; with limitLine 0 it happens at the
                // first word.
                string textSoFar = result.ToString();
                if (textSoFar.EndsWith("\n"))
                {
                    textSoFar = textSoFar.Substring(0, textSoFar.Length - 1);
                }
                return TruncateWithEllipsis(textSoFar, word, fixWidth, font, size, style, scaleFactor, splitChar);
            }

            // เพิ่มคำลงในบรรทัด
            result.Append(word);
            lenLine += len;
            lineStart = false;
        }
        return result.ToString();
    }

    /// <summary>
    /// Newlines are removed from the overflowing word, then a partial word is tried with a 25-unit
    /// ellipsis allowance. If not even its first three characters fit, characters are trimmed from
    /// the existing text instead.
    /// </summary>
    private static string TruncateWithEllipsis(string currentText, string nextWord, float maxWidth, Font font, int size, FontStyle style, float scaleFactor, bool splitChar)
    {
        string cleanWord = nextWord.Replace("\n", "");

        // Try to fit partial word with ellipsis
        string result = TryFitPartialWord(currentText, cleanWord, maxWidth, 25f, font, size, style, scaleFactor, splitChar);
        if (!string.IsNullOrEmpty(result))
        {
            return result;
        }

        // Fallback: truncate current text until it fits with ellipsis
        return TruncateCurrentText(currentText, maxWidth, 25f, font, size, style, scaleFactor, splitChar);
    }

    /// <summary>
    /// Grows the word prefix three characters at a time and measures the whole candidate with the
    /// ellipsis. On the first overflow it returns the previous prefix plus "..."; if the whole word
    /// fits, it returns the word with no ellipsis. For example, a 7-character word tries 3, 6, then
    /// 7 characters, and if 6 overflows the result ends with the first 3 plus "...". It returns
    /// null only when the first 3-character step already overflows.
    /// </summary>
    private static string TryFitPartialWord(string currentText, string word, float maxWidth, float ellipsisOffset, Font font, int size, FontStyle style, float scaleFactor, bool splitChar)
    {
        if (string.IsNullOrEmpty(word))
        {
            return currentText + "...";
        }

        // The bound word.Length + 3 lets the last step reach the full word even when its length
        // isn't a multiple of 3.
        for (int charsToTake = 3; charsToTake < word.Length + 3; charsToTake += 3)
        {
            int safeCharsToTake = Mathf.Min(charsToTake, word.Length);
            string testText = currentText + word.Substring(0, safeCharsToTake) + "...";
            // Item2 is the sum of every piece in the candidate, including earlier lines and
            // newline pieces.
            var wordData = GetWordData(font, size, style, testText, scaleFactor, splitChar);

            if (wordData.Item2 + ellipsisOffset >= maxWidth)
            {
                if (charsToTake <= 3)
                {
                    break;
                }
                int charsToTakeMinus3 = Mathf.Min(charsToTake - 3, word.Length);

                return currentText + word.Substring(0, charsToTakeMinus3) + "...";
            }
            if(safeCharsToTake == word.Length)
            {
                return currentText + word;
            }
        }
        return null;
    }

    private static string TruncateCurrentText(string text, float maxWidth, float ellipsisOffset, Font font, int size, FontStyle style, float scaleFactor, bool splitChar)
    {
        // Empty text gives only the ellipsis.
        if (string.IsNullOrEmpty(text))
        {
            return "...";
        }
        // Removes at most 10 characters. A result is accepted once it plus the offset is shorter
        // than the maximum width; otherwise 10 are cut.
        int maxCharsToRemove = Mathf.Min(10, text.Length);

        var lengthWordData = GetWordData(font, size, style, text, scaleFactor, splitChar);
        float textLength = lengthWordData.Item2;

        // Try to fit by removing characters
        for (int charsToRemove = 1; charsToRemove <= maxCharsToRemove; charsToRemove++)
        {
            int keepLength = Mathf.Max(0, text.Length - charsToRemove);
            // Characters are removed from the end; for example, "abcdef" with 2 removed tests
            // "abcd...".
            string truncatedText = text.Substring(0, keepLength) + "...";

            var wordData = GetWordData(font, size, style, truncatedText, scaleFactor, splitChar);
            if (wordData.Item2 + ellipsisOffset < maxWidth)
            {
                return truncatedText;
            }
        }

        // Final fallback: keep only what fits
        int finalKeepLength = Mathf.Max(0, text.Length - maxCharsToRemove);
        // When nothing fits and the text has 10 characters or fewer, only "..." remains; for
        // example, a 4-character text yields "...".
        if(finalKeepLength <= 0)
        {
            return "...";
        }
        return text.Substring(0, finalKeepLength) + "...";
    }

    /// <summary>
    /// Same wrapping as GetArrangeText but with TextMeshPro measurements and a strict greater-than
    /// test, and the line limit stops output instead of adding an ellipsis. splitScreen is passed
    /// on as the per-character split flag.
    /// </summary>
    public static string GetArrangeTextTMP(string fullText, float fixWidth, TMP_FontAsset font, int size,
        TMP_Style style, float scaleFactor, bool noAutoEnter, ArrangeTextOption options, bool splitScreen = false)
    {
        var dataList = GetWordDataTMP(font, size, style, fullText, scaleFactor, splitScreen).Item1;

        if (dataList == null || dataList.Count == 0) { return string.Empty; }
        StringBuilder result = new StringBuilder();
        float lenLine = 0;
        int currentLine = 0;
        bool lineStart = true;
        int LIMIT_LINE = options.LimitLine;
        bool HAS_LIMIT = options.HaveLimitLine;

        foreach (var data in dataList)
        {
            string word = data.Word;
            float len = data.Len;

            // Stops before any further word once the limit is reached, which also covers a limit
            // reached through explicit newlines.
            if (HAS_LIMIT && currentLine >= LIMIT_LINE) break;

            // เจอ \n → ขึ้นบรรทัดใหม่
            if (data.ClearWord.Equals("\n"))
            {
                result.Append("\n");
                lenLine = 0;
                currentLine++;
                lineStart = true;
                continue;
            }

            // ตรวจสอบการขึ้นบรรทัดใหม่อัตโนมัติ
            if (!noAutoEnter && !lineStart && (lenLine + len) > fixWidth)
            {
                // Once the last allowed line is full, output stops.
                if (!HAS_LIMIT || currentLine + 1 < LIMIT_LINE)
                {
                    result.Append("\n");
                    currentLine++;
                    lenLine = 0;
                    lineStart = true;

                    // ตัดช่องว่างหน้าบรรทัด
                    word = word.TrimStart(' ');
                }
                else
                {
                    // With LimitLine 2, overflowing the first line wraps because 0 + 1 < 2.
                    // Overflowing the second line ends the text here because 1 + 1 < 2 is false.
                    break;
                }
            }

            // เพิ่มคำลงในบรรทัด
            result.Append(word);
            lenLine += len;
            lineStart = false;
        }
        return result.ToString();
    }

    /// <summary>
    /// Measures each split piece with a temporary Canvas and legacy Text set to the given font,
    /// size, style and scale. It returns the pieces with their preferredWidth plus the sum of all
    /// widths. That sum runs across newline pieces, so it is the one-line width of the whole text,
    /// not the width of its widest line.
    /// </summary>
    private static ( List<WordData>, float) GetWordData(Font font, int size, FontStyle style, string full_text, float scale_factor, bool split_char)
    {
        float len = 0;
        var data = SplitRichTextV2(full_text, split_char);
        var canvasObj = new GameObject();
        var canvas = canvasObj.AddComponent<Canvas>();
        canvas.scaleFactor = scale_factor;
        var text = canvasObj.AddComponent<Text>();
        text.font = font;
        text.fontSize = size;
        text.fontStyle = style;

        var wordDataList = new List<WordData>();

        foreach (var item in data)
        {
            text.text = item.Word;
            len += text.preferredWidth;
            wordDataList.Add(new WordData
            {
                Word = item.Word,
                ClearWord = item.ClearWord,
                Len = text.preferredWidth
            });
        }

        // Unity defers Destroy to the end of the frame, so the measuring object lingers until
        // then.
        UnityEngine.Object.Destroy(canvasObj);
        return (wordDataList, len);
    }

    /// <summary>
    /// TextMeshPro counterpart of GetWordData. Lone spaces use the width from GetSpaceWidth, and
    /// every piece gets 3 extra units, so a five-piece text totals its widths plus 15.
    /// </summary>
    private static (List<WordData>, float) GetWordDataTMP(TMP_FontAsset font, int size, TMP_Style style, string full_text, float scale_factor, bool split_char)
    {   
        float len = 0;
        var data = SplitRichTextV2(full_text, split_char);
        var canvasObj = new GameObject();
        var canvas = canvasObj.AddComponent<Canvas>();
        TextMeshProUGUI tmp = canvasObj.AddComponent<TextMeshProUGUI>();
        canvas.scaleFactor = scale_factor;
        tmp.font = font;
        tmp.fontSize = size;
        tmp.textStyle = style;
        // The space width is measured after font, size and style are set.
        float spaceWidth = TextHelper.GetSpaceWidth(tmp);

        var wordDataList = new List<WordData>();

        foreach (var item in data)
        {
            tmp.text = item.Word;
            float temp = (item.Word.Equals(" ") ? spaceWidth : tmp.preferredWidth) + 3f;
            len += temp;
            wordDataList.Add(new WordData
            {
                Word = item.Word,
                ClearWord = item.ClearWord,
                Len = temp
            });
        }

        UnityEngine.Object.Destroy(canvasObj);
        return (wordDataList, len);
    }

    /// <summary>
    /// Measures a space as the width of " a" minus the width of "a". It leaves " a" in the text
    /// field, which the caller overwrites for each piece.
    /// </summary>
    private static float GetSpaceWidth(TextMeshProUGUI textObj)
    {
        const string inputWord = "a";
        const string inputWordContainSpace = " a";
        textObj.text = inputWord;
        float normalWidth = textObj.preferredWidth;
        textObj.text = inputWordContainSpace;
        return textObj.preferredWidth - normalWidth;
    }

    /// <summary>
    /// Returns one entry per content piece: Word is wrapped in every style tag open at that point,
    /// and ClearWord holds the bare piece. Tag state carries across words, so "&lt;b&gt;hi
    /// there&lt;/b&gt;" becomes "&lt;b&gt;hi&lt;/b&gt;", "&lt;b&gt; &lt;/b&gt;" and
    /// "&lt;b&gt;there&lt;/b&gt;", each with its plain ClearWord.
    /// </summary>
    private static List<RichTextData> SplitRichTextV2(string input, bool split_char)
    {
        List<RichTextData> result = new List<RichTextData>();
        string[] splits = input.Split(SEPARATER, StringSplitOptions.RemoveEmptyEntries); // แยกตามบรรทัด และ รวมเป็น List

        // จัดการแยกแต่ละคำ
        List<string> words = new List<string>();
        StringBuilder curWord = new StringBuilder("");
        foreach (var strLine in splits)
        {
            // Splits each piece into words at SPECIAL_CHAR and keeps each separator as its own
            // word; for example, "ab cd" gives "ab", " ", "cd".
            foreach (char c in strLine.ToCharArray())
            {
                if (SPECIAL_CHAR.Contains(c))
                {
                    if (curWord.Length > 0)
                    {
                        words.Add(curWord.ToString());
                        curWord.Clear();
                        curWord.Append("");
                    }
                    words.Add(c.ToString());
                }
                else
                {
                    curWord.Append(c);
                }
            }
            // Flushes the last word of each piece, so no word spans two '|' pieces.
            if (curWord.Length > 0)
            {
                words.Add(curWord.ToString());
                curWord.Clear();
                curWord.Append("");
            }
        }

        // ส่งชุดข้อมูลออกนอก method
        List<string> tag_starts = new List<string>();
        List<string> tag_ends = new List<string>();

        foreach (var word in words)
        {
            // Splitting on angle brackets leaves tag names and text as separate pieces; for
            // example, "<color=red>x" gives "color=red" and "x".
            var separates = word.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var separate in separates)
            {
                var tagSep = separate.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                // A piece that splits into exactly two parts on '=' is handled as an attribute
                // tag. It is pushed when its name is tracked and otherwise dropped.
                if (tagSep.Length == 2)
                {
                    string tag = tagSep[0];
                    if (FONT_STYLE_TAGS.Contains(tag))
                    {
                        tag_starts.Add("<" + separate + ">");
                        tag_ends.Add("</" + tag + ">");
                    }

                    continue;
                }

                if (FONT_STYLE_TAGS.Contains(separate))
                {
                    tag_starts.Add("<" + separate + ">");
                    tag_ends.Add("</" + separate + ">");
                }
                // ตรวจสอบ หากเจอแท็กปิด ตัด tags บนสุดที่ส่
                else if (separate.Contains("/") && FONT_STYLE_TAGS.Contains(separate.Replace("/", "")))
                {
                    // For a closing tag, searches from the most recent open tag for a matching end
                    // tag and removes only that pair. A closing tag with no open match changes
                    // nothing.
                    int index = tag_ends.Count;
                    while (--index >= 0)
                    {
                        if (tag_ends[index].Equals("<" + separate + ">"))
                        {
                            tag_starts.RemoveAt(index);
                            tag_ends.RemoveAt(index);
                            break;
                        }
                    }
                }
                else
                {
                    // A content piece gets the opening tags in opening order and the closing tags
                    // in reverse, so "<b><i>x" becomes "<b><i>x</i></b>".
                    var startTag = new StringBuilder();
                    var endTag = new StringBuilder();

                    for (int i = 0; i < tag_starts.Count; i++)
                    {
                        startTag.Append(tag_starts[i]);
                        endTag.Append(tag_ends[tag_starts.Count - i - 1]);
                    }

                    // With split_char, every character becomes its own entry wrapped in the same
                    // tags; newline pieces stay whole.
                    if (split_char && !separate.Equals("\n"))
                    {
                        for (int i = 0; i < separate.Length; i++)
                        {
                            result.Add(new RichTextData { Word = startTag.ToString() + separate[i].ToString() + endTag.ToString(), ClearWord = separate.ToString() });
                        }
                    }
                    else
                    {
                        result.Add(new RichTextData { Word = startTag.ToString() + separate + endTag.ToString(), ClearWord = separate.ToString() });
                    }
                }

            }
        }

        return result;
    }

    /// <summary>
    /// Maps the style name before "=" through Const.GetChatFontStyle and, when a value follows,
    /// maps that value through Const.GetChatFontSize, then wraps the message in the resulting tag.
    /// An empty message or an empty mapped name returns the message unchanged. Otherwise style must
    /// be non-null for the split.
    /// </summary>
    public static string AddTextStyle(string message, string style)
    {
        if (string.IsNullOrEmpty(message))
        {
            return message;
        }

        string[] styles = style.Split("=", StringSplitOptions.None);
        string styleTag = Const.GetChatFontStyle(styles[0]);

        if (string.IsNullOrEmpty(styleTag))
        {
            return message;
        }

        string retString;
        if (styles.Length > 1)
        {
            string styleValue = Const.GetChatFontSize(styles[1]);
            retString = "<" + styleTag + "=" + styleValue + ">" + message + "</" + styleTag + ">";
        }
        else
        {
            retString = "<" + styleTag + ">" + message + "</" + styleTag + ">";
        }

        return retString;
    }

    /// <summary>
    /// Splits on "\n", trims each line and prefixes four spaces, so "a\n b " becomes "    a" and "
    /// b". Trim also drops a "\r" left over from "\r\n", and an empty message yields one indented
    /// empty line.
    /// </summary>
    public static string[] GetMessageInLightNovelFormat(string message)
    {
        string[] lines = message.Split("\n", StringSplitOptions.None);
        string indent = "    ";
        for (int i=0; i < lines.Length; ++i)
        {
            string line = lines[i];
            lines[i] = indent + line.Trim();
        }
        return lines;
    }

    /// <summary>
    /// Options read by GetArrangeTextTMP; LimitLine is applied only when HaveLimitLine is true.
    /// </summary>
    public struct ArrangeTextOption
    {
        public int LimitLine;
        public bool HaveLimitLine;
        public bool AddIndent; // Plan expansion
    }
    /// <summary>
    /// One measured piece: Word keeps its style tags, ClearWord is the bare text, and Len is the
    /// width from the measuring helper.
    /// </summary>
    public class WordData
    {
        public string Word { get; set; }
        public string ClearWord { get; set; }
        public float Len { get; set; }
    }
    public class TagData
    {
        public string Code { get; set; }
        public int Index { get; set; }
    }

    public class SplitData
    {
        public string Text { get; set; }
        public List<TextHelper.TagData> Tags { get; set; }
    }
    /// <summary>
    /// A piece produced by SplitRichTextV2 before measuring, with and without its style tags.
    /// </summary>
    public class RichTextData
    {
        public string Word { get; set; }
        public string ClearWord { get; set; }
    }
}
