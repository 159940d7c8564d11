/*
 * Translates the window's source text by cutting it into segments, sending each segment to a
 * translation server and showing the joined result in the rich text box. Window_Loaded starts the
 * run and owns the cancellation source. TranslateTextAsync picks a segment length and a splitting
 * strategy from the source language code, then posts the segments one at a time with retries. Each
 * failed segment keeps its source text in the output. The close and back buttons cancel through
 * the shared source, and the save button writes the shown translation to a timestamped text file.
 */
using DRABEVIK.Param;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;

namespace DRABEVIK
{
    /// <summary>
    /// TransWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TransWindow : Window
    {
        int segmentLength = 180;
        /// <summary>
        /// Stays null until Window_Loaded finds non-empty text. Close_Click and BackBtn_Click
        /// cancel it, dispose it and set it back to null, which ends the segment loop at its next
        /// cancellation check.
        /// </summary>
        CancellationTokenSource cts = null;

        /// <summary>
        /// Runs the whole translation once when the window loads. Because the handler is async
        /// void, every exception must be caught here; anything that escaped would reach the
        /// dispatcher instead of this window.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Line breaks are removed before anything else, so segment lengths are measured on one
            // continuous line. The "\n" separators in the splitters below have nothing to match in
            // this text.
            str = str.Replace("\n","").Replace("\r","").Trim();
            
            
            // Trim runs first, so text made only of spaces counts as empty. No request is sent in
            // that case and cts is left null.
            if (string.IsNullOrEmpty(str))
            {
                this.transRich.Dispatcher.Invoke(new Action(() => 
                {
                    FlowDocument flowDocument = new FlowDocument(new Paragraph(new Run(ResourseUtils.FindResourceKey("Translation") + "：\n   " + ResourseUtils.FindResourceKey("Translationerror"))))
                    {
                        LineHeight = 30
                    };
                    this.transRich.Document = flowDocument;
                }));
                return;
            }

            // Created only after the empty check, so the close and back handlers have a source to
            // cancel only while a run can be in progress.
            cts = new CancellationTokenSource();

            try
            {
                await TranslateTextAsync(cts.Token);
            }
            catch (OperationCanceledException)
            {
                // Cancellation from the close or back buttons ends here with only a log line. The
                // text box keeps whatever it showed before.
                Console.WriteLine("翻译操作已取消");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"翻译出错: {ex.Message}");
                // Any other failure replaces the text box content with the error text. The Chinese
                // literal is used when the resource key has no value.
                this.ShowErrorMessage(ResourseUtils.FindResourceKey("Translationerror") ?? "翻译失败，请重试");
            }
        }

        /// <summary>
        /// 获取源语言代码
        /// </summary>
        private string GetSourceLanguageCode()
        {
            // Lowercases the configured source language and maps it to a short code by substring
            // tests. A null setting becomes "" and falls through to "en".
            string lang = InitialLanguage.GoogleTrans?.ToLower() ?? "";

            // The tests run in this order and the first hit wins, so order decides codes that
            // contain more than one fragment. For example, "pt-br" passes every earlier test
            // without a match and returns "pt". "cmn", "zh" and "yue" all map to "zh".
            if (lang.Contains("cmn") || lang.Contains("zh") || lang.Contains("yue"))
                return "zh"; // 中文
            if (lang.Contains("ja")) return "ja"; // 日语
            if (lang.Contains("ko")) return "ko"; // 韩语
            if (lang.Contains("th")) return "th"; // 泰语
            if (lang.Contains("vi")) return "vi"; // 越南语
            if (lang.Contains("de")) return "de"; // 德语
            if (lang.Contains("nl")) return "nl"; // 荷兰语
            if (lang.Contains("sv")) return "sv"; // 瑞典语
            if (lang.Contains("da")) return "da"; // 丹麦语
            if (lang.Contains("no") || lang.Contains("nb")) return "no"; // 挪威语
            if (lang.Contains("en")) return "en"; // 英语
            if (lang.Contains("fr")) return "fr"; // 法语
            if (lang.Contains("es")) return "es"; // 西班牙语
            if (lang.Contains("pt")) return "pt"; // 葡萄牙语
            if (lang.Contains("it")) return "it"; // 意大利语
            if (lang.Contains("ro")) return "ro"; // 罗马尼亚语
            if (lang.Contains("ru")) return "ru"; // 俄语
            if (lang.Contains("pl")) return "pl"; // 波兰语
            if (lang.Contains("cs")) return "cs"; // 捷克语
            if (lang.Contains("bg")) return "bg"; // 保加利亚语
            if (lang.Contains("uk")) return "uk"; // 乌克兰语
            if (lang.Contains("el")) return "el"; // 希腊语
            if (lang.Contains("hu")) return "hu"; // 匈牙利语
            if (lang.Contains("fil")) return "fil"; // 菲律宾语
            if (lang.Contains("fi")) return "fi"; // 芬兰语
            if (lang.Contains("et")) return "et"; // 爱沙尼亚语
            if (lang.Contains("ar")) return "ar"; // 阿拉伯语
            if (lang.Contains("tr")) return "tr"; // 土耳其语
            if (lang.Contains("hi")) return "hi"; // 印地语
            if (lang.Contains("bn")) return "bn"; // 孟加拉语
            if (lang.Contains("id")) return "id"; // 印尼语
            if (lang.Contains("ms")) return "ms"; // 马来语

            // Reached when no fragment matches, including the empty string from a null setting.
            return "en";
        }

        /// <summary>
        /// 判断是否为亚洲语言（无空格分隔）
        /// </summary>
        private bool IsAsianLanguage(string languageCode)
        {
            // Uses Contains, not equality. For the codes that GetSourceLanguageCode returns, only
            // "zh", "ja", "ko", "th" and "vi" make this true; "yue" is already mapped to "zh"
            // there.
            string[] asianLanguages = { "zh", "ja", "ko", "th", "vi", "yue" };
            foreach (string lang in asianLanguages)
            {
                if (languageCode.Contains(lang))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否为德语
        /// </summary>
        private bool IsGermanLanguage(string languageCode)
        {
            return languageCode == "de";
        }

        /// <summary>
        /// 判断是否为荷兰语
        /// </summary>
        private bool IsDutchLanguage(string languageCode)
        {
            return languageCode == "nl";
        }

        /// <summary>
        /// 判断是否为北欧语言（瑞典语、丹麦语、挪威语、芬兰语）
        /// </summary>
        private bool IsNordicLanguage(string languageCode)
        {
            // Contains also matches "fil" through "fi". Filipino therefore takes the Nordic branch
            // in both GetDynamicSegmentLength and GetSmartSegments.
            string[] nordicLanguages = { "sv", "da", "no", "fi", "et" };
            foreach (string lang in nordicLanguages)
            {
                if (languageCode.Contains(lang))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否为斯拉夫语言（俄语、波兰语、捷克语、保加利亚语、乌克兰语）
        /// </summary>
        private bool IsSlavicLanguage(string languageCode)
        {
            // Contains against the short code from GetSourceLanguageCode, so it is true for
            // exactly these five codes.
            string[] slavicLanguages = { "ru", "pl", "cs", "bg", "uk" };
            foreach (string lang in slavicLanguages)
            {
                if (languageCode.Contains(lang))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否为罗马语系（法语、西班牙语、葡萄牙语、意大利语、罗马尼亚语）
        /// </summary>
        private bool IsRomanceLanguage(string languageCode)
        {
            string[] romanceLanguages = { "fr", "es", "pt", "it", "ro" };
            foreach (string lang in romanceLanguages)
            {
                if (languageCode.Contains(lang))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否为日耳曼语系（英语 - 作为对比）
        /// </summary>
        private bool IsGermanicLanguage(string languageCode)
        {
            // Exact match, so only "en" counts here.
            return languageCode == "en";
        }

        /// <summary>
        /// 判断是否为中东语言（阿拉伯语、土耳其语等）
        /// </summary>
        private bool IsMiddleEasternLanguage(string languageCode)
        {
            // True for "ar" and "tr". GetDynamicSegmentLength has no branch for these, so they get
            // the default length of 160.
            string[] middleEasternLanguages = { "ar", "tr" };
            foreach (string lang in middleEasternLanguages)
            {
                if (languageCode.Contains(lang))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否为南亚语言（印地语、孟加拉语、印尼语、马来语、菲律宾语）
        /// </summary>
        private bool IsSouthAsianLanguage(string languageCode)
        {
            // "fil" is listed here, but GetSmartSegments runs the Nordic check first, and that
            // check already matches "fil". Only "hi", "bn", "id" and "ms" reach this branch there.
            string[] southAsianLanguages = { "hi", "bn", "id", "ms", "fil" };
            foreach (string lang in southAsianLanguages)
            {
                if (languageCode.Contains(lang))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否为匈牙利语
        /// </summary>
        private bool IsHungarianLanguage(string languageCode)
        {
            return languageCode == "hu";
        }

        /// <summary>
        /// 判断是否为希腊语
        /// </summary>
        private bool IsGreekLanguage(string languageCode)
        {
            return languageCode == "el";
        }

        /// <summary>
        /// 获取动态分段长度
        /// </summary>
        private int GetDynamicSegmentLength(string sourceLang)
        {
            // The first matching group decides the length: Asian 200, German or Dutch 120, Nordic
            // or Slavic 150, Romance or English 180, everything else 160. For example, "ja" gives
            // 200, "pl" gives 150 and "fil" gives 150 through the Nordic test.
            if (IsAsianLanguage(sourceLang))
            {
                return 200; // 亚洲语言可以承受更长的分段
            }
            else if (IsGermanLanguage(sourceLang) || IsDutchLanguage(sourceLang))
            {
                return 120; // 德语和荷兰语的复合词较多，需要更短的分段
            }
            else if (IsNordicLanguage(sourceLang) || IsSlavicLanguage(sourceLang))
            {
                return 150; // 北欧语言和斯拉夫语
            }
            else if (IsRomanceLanguage(sourceLang) || IsGermanicLanguage(sourceLang))
            {
                return 180; // 罗曼语系和日耳曼语系
            }
            else
            {
                // Reached by "hu", "el", "ar", "tr", "hi", "bn", "id" and "ms". Several of their
                // splitters then subtract a margin from this 160.
                return 160; // 其他语言使用默认长度
            }
        }

        /// <summary>
        /// 智能分段方法 - 针对不同语言优化
        /// </summary>
        private List<string> GetSmartSegments(string text, int maxLength)
        {
            // Recomputes the same language code that TranslateTextAsync used to choose maxLength,
            // so the splitter and the length always come from one language.
            string sourceLang = GetSourceLanguageCode();
            List<string> segments = new List<string>();

            if (string.IsNullOrEmpty(text))
                return segments;

            // 如果文本已经足够短，直接返回
            if (text.Length <= maxLength)
            {
                // Short text needs no splitting. This also skips ValidateSegments, which could not
                // change a single segment that is at most maxLength long.
                segments.Add(text);
                return segments;
            }

            // The branches below are tried in order and the first true test wins. The order
            // matters where tests overlap, as with "fil" matching the Nordic test. Every branch's
            // result then passes through ValidateSegments before it is returned.
            Console.WriteLine($"源语言: {sourceLang}, 分段长度: {maxLength}");

            // 根据源语言类型选择分段策略
            if (IsAsianLanguage(sourceLang))
            {
                // 亚洲语言：可以在任意字符处分割，但要避免断字符组合
                segments = GetSimpleSegments(text, maxLength);
                Console.WriteLine($"亚洲语言分段: {segments.Count} 段");
            }
            else if (IsGermanLanguage(sourceLang))
            {
                // 德语：复合词长，需要按句子和语法结构分割
                segments = GetGermanSegments(text, maxLength);
                Console.WriteLine($"德语分段: {segments.Count} 段");
            }
            else if (IsDutchLanguage(sourceLang))
            {
                // 荷兰语：与德语类似，复合词较多
                segments = GetDutchSegments(text, maxLength);
                Console.WriteLine($"荷兰语分段: {segments.Count} 段");
            }
            else if (IsNordicLanguage(sourceLang))
            {
                // 北欧语言：类似德语，但词汇组合规则不同
                segments = GetNordicSegments(text, maxLength);
                Console.WriteLine($"北欧语言分段: {segments.Count} 段");
            }
            else if (IsSlavicLanguage(sourceLang))
            {
                // 斯拉夫语：有复杂的格变化，需要在适当位置分割
                segments = GetSlavicSegments(text, maxLength);
                Console.WriteLine($"斯拉夫语言分段: {segments.Count} 段");
            }
            else if (IsHungarianLanguage(sourceLang))
            {
                // 匈牙利语：黏着语，需要按语法结构分割
                segments = GetHungarianSegments(text, maxLength);
                Console.WriteLine($"匈牙利语分段: {segments.Count} 段");
            }
            else if (IsGreekLanguage(sourceLang))
            {
                // 希腊语：有复杂的变格，需要在合适位置分割
                segments = GetGreekSegments(text, maxLength);
                Console.WriteLine($"希腊语分段: {segments.Count} 段");
            }
            else if (IsRomanceLanguage(sourceLang))
            {
                // 罗曼语系：相对简单，但仍需要避免分割动词变位
                segments = GetRomanceSegments(text, maxLength);
                Console.WriteLine($"罗曼语系分段: {segments.Count} 段");
            }
            else if (IsGermanicLanguage(sourceLang))
            {
                // 英语等日耳曼语系：按词边界分割
                segments = GetWordBoundarySegments(text, maxLength);
                Console.WriteLine($"英语分段: {segments.Count} 段");
            }
            else if (IsMiddleEasternLanguage(sourceLang))
            {
                // 阿拉伯语、土耳其语：从右到左书写或特殊语法结构
                segments = GetMiddleEasternSegments(text, maxLength);
                Console.WriteLine($"中东语言分段: {segments.Count} 段");
            }
            else if (IsSouthAsianLanguage(sourceLang))
            {
                // 南亚语言：可能需要特殊处理连接符和合字
                segments = GetSouthAsianSegments(text, maxLength);
                Console.WriteLine($"南亚语言分段: {segments.Count} 段");
            }
            else
            {
                // 默认策略
                segments = GetSentenceBoundarySegments(text, maxLength);
                Console.WriteLine($"默认分段: {segments.Count} 段");
            }

            // 额外检查：确保不会出现极端长的段落
            segments = ValidateSegments(segments, maxLength);

            return segments;
        }

        /// <summary>
        /// 简单分段（适用于亚洲语言）
        /// </summary>
        private List<string> GetSimpleSegments(string text, int maxLength)
        {
            // Cuts fixed slices with no regard for words or punctuation. For example, 450
            // characters with a maxLength of 200 give slices of 200, 200 and 50 characters.
            List<string> segments = new List<string>();

            for (int i = 0; i < text.Length; i += maxLength)
            {
                int length = Math.Min(maxLength, text.Length - i);
                segments.Add(text.Substring(i, length));
            }

            return segments;
        }

        /// <summary>
        /// 按词边界分段（适用于英语等）
        /// </summary>
        private List<string> GetWordBoundarySegments(string text, int maxLength)
        {
            // Packs space-separated words greedily into segments. Words of ordinary length never
            // produce a segment longer than maxLength. Several splitters below fall back to this
            // method, and ValidateSegments uses it too.
            List<string> segments = new List<string>();
            // Splits only on the plain space character, so tabs and other whitespace stay inside
            // words.
            string[] words = text.Split(' ');
            StringBuilder currentSegment = new StringBuilder();

            foreach (string word in words)
            {
                // A word longer than the limit first closes the open segment and is then cut into
                // maxLength-sized pieces. The pieces become segments of their own, so word order
                // is kept.
                if (word.Length > maxLength)
                {
                    // 如果单个单词就超过长度，需要单独处理
                    if (currentSegment.Length > 0)
                    {
                        segments.Add(currentSegment.ToString().Trim());
                        currentSegment.Clear();
                    }

                    // 将超长单词分割
                    for (int i = 0; i < word.Length; i += maxLength)
                    {
                        int length = Math.Min(maxLength, word.Length - i);
                        segments.Add(word.Substring(i, length));
                    }
                }
                else
                {
                    // 检查添加这个单词是否会超过长度限制
                    if (currentSegment.Length + word.Length + 1 > maxLength && currentSegment.Length > 0)
                    {
                        // Reached when the word plus its joining space would exceed the limit. For
                        // example, with a limit of 10 and "aaaa" held, "bbbbb" gives 4+5+1=10,
                        // which is not over, so both words join. "bbbbbb" gives 11, which closes
                        // "aaaa" first.
                        segments.Add(currentSegment.ToString().Trim());
                        currentSegment.Clear();
                    }

                    // The space is only added between words. This is why the length check counts
                    // one extra character only when the segment already holds text.
                    if (currentSegment.Length > 0)
                        currentSegment.Append(" ");
                    currentSegment.Append(word);
                }
            }

            // 添加最后一个段落
            if (currentSegment.Length > 0)
            {
                // Flushes the words that did not reach the limit. An input of only spaces leaves
                // nothing here and gives an empty list.
                segments.Add(currentSegment.ToString().Trim());
            }

            return segments;
        }

        /// <summary>
        /// 按句子边界分段（通用方法）
        /// </summary>
        private List<string> GetSentenceBoundarySegments(string text, int maxLength)
        {
            // Joins whole sentences up to maxLength. A single sentence longer than the limit is
            // kept whole here and left for ValidateSegments to cut.
            List<string> segments = new List<string>();
            string[] separators = { ". ", "。", "！", "!", "？", "?", "；", ";", "\n", "\r\n" };
            // SplitIntoSentences returns the whole text as one item when it finds no separator, so
            // the count is zero only for text that is empty or only whitespace.
            List<string> sentences = SplitIntoSentences(text, separators);

            if (sentences.Count == 0)
            {
                // 如果没有句子分隔符，按词边界分段
                return GetWordBoundarySegments(text, maxLength);
            }

            StringBuilder currentSegment = new StringBuilder();

            foreach (string sentence in sentences)
            {
                // Starts a new segment when the next sentence and its joining space would pass the
                // limit. The currentSegment.Length > 0 test keeps an oversized first sentence from
                // producing an empty segment.
                if (currentSegment.Length + sentence.Length + 1 > maxLength && currentSegment.Length > 0)
                {
                    segments.Add(currentSegment.ToString().Trim());
                    currentSegment.Clear();
                }

                if (currentSegment.Length > 0)
                    currentSegment.Append(" ");
                currentSegment.Append(sentence);
            }

            // 添加最后一个段落
            if (currentSegment.Length > 0)
            {
                segments.Add(currentSegment.ToString().Trim());
            }

            return segments;
        }

        /// <summary>
        /// 德语分段 - 特别处理复合词和语法结构
        /// </summary>
        private List<string> GetGermanSegments(string text, int maxLength)
        {
            // Groups German sentences into segments like the generic splitter. Unlike it, each
            // over-long sentence is cut at clause words before it is added.
            List<string> segments = new List<string>();

            // 首先检查是否可以直接处理
            if (text.Length <= maxLength)
            {
                // Repeats the length check from GetSmartSegments, so this method also works for
                // short text when called on its own.
                segments.Add(text);
                return segments;
            }

            // 德语需要更精细的分段策略
            List<string> sentences = SplitGermanSentences(text);

            // With at most one sentence, the text itself is over-long, so the clause-aware
            // sentence grouping has nothing to group and a word split is used instead.
            if (sentences.Count <= 1)
            {
                // 单句但过长，按词边界分割
                return SplitByGermanPhrases(text, maxLength);
            }

            StringBuilder currentSegment = new StringBuilder();
            // Kept equal to currentSegment.Length throughout, including the joining spaces, so the
            // limit checks match the real segment size.
            int currentLength = 0;

            foreach (string sentence in sentences)
            {
                int sentenceLength = sentence.Length;

                // 对于特别长的句子，需要进一步分割
                if (sentenceLength > maxLength)
                {
                    // 先保存当前段落
                    if (currentSegment.Length > 0)
                    {
                        // The open segment is flushed before the long sentence's pieces are added,
                        // so the segments stay in text order.
                        segments.Add(currentSegment.ToString().Trim());
                        currentSegment.Clear();
                        currentLength = 0;
                    }

                    // 分割超长句子
                    List<string> subSegments = SplitLongGermanSentence(sentence, maxLength);
                    // These pieces are added as finished segments and are not merged with later
                    // sentences.
                    segments.AddRange(subSegments);
                }
                else if (currentLength + sentenceLength + 1 > maxLength && currentLength > 0)
                {
                    // 保存当前段落，开始新段落
                    segments.Add(currentSegment.ToString().Trim());
                    currentSegment.Clear();
                    currentLength = 0;
                    // The sentence that did not fit starts the new segment, and currentLength is
                    // reset to its length alone.
                    currentSegment.Append(sentence);
                    currentLength = sentenceLength;
                }
                else
                {
                    // 将句子添加到当前段落
                    if (currentSegment.Length > 0)
                    {
                        currentSegment.Append(" ");
                        currentLength++;
                    }
                    currentSegment.Append(sentence);
                    currentLength += sentenceLength;
                }
            }

            // 添加最后一个段落
            if (currentSegment.Length > 0)
            {
                segments.Add(currentSegment.ToString().Trim());
            }

            return segments;
        }

        /// <summary>
        /// 按词边界分割过长的德语文本
        /// </summary>
        private List<string> SplitByGermanPhrases(string text, int maxLength)
        {
            // Uses the same greedy word packing as GetWordBoundarySegments, with its length
            // tracked in a separate counter instead of currentSegment.Length.
            List<string> segments = new List<string>();

            string[] words = text.Split(' ');
            StringBuilder currentSegment = new StringBuilder();
            int currentLength = 0;

            foreach (string word in words)
            {
                // 检查是否需要换行
                if (word.Length > maxLength)
                {
                    // 单个词就特别长（罕见情况）
                    if (currentSegment.Length > 0)
                    {
                        segments.Add(currentSegment.ToString().Trim());
                        currentSegment.Clear();
                        currentLength = 0;
                    }

                    // 强制分割超长词
                    for (int i = 0; i < word.Length; i += maxLength)
                    {
                        int length = Math.Min(maxLength, word.Length - i);
                        segments.Add(word.Substring(i, length));
                    }
                }
                else
                {
                    if (currentLength + word.Length + 1 > maxLength && currentLength > 0)
                    {
                        segments.Add(currentSegment.ToString().Trim());
                        currentSegment.Clear();
                        currentLength = 0;
                    }

                    if (currentSegment.Length > 0)
                    {
                        currentSegment.Append(" ");
                        currentLength++;
                    }
                    currentSegment.Append(word);
                    currentLength += word.Length;
                }
            }

            if (currentSegment.Length > 0)
            {
                segments.Add(currentSegment.ToString().Trim());
            }

            return segments;
        }

        /// <summary>
        /// 拆分德语句子
        /// </summary>
        private List<string> SplitGermanSentences(string text)
        {
            // Scans each position and tests the separators in list order. The first match ends a
            // sentence, with the separator kept, and the sentence is trimmed. For example, "Ja.
            // Nein! Gut" gives "Ja.", "Nein!" and "Gut". Pieces that are only whitespace are
            // dropped.
            List<string> sentences = new List<string>();

            // 德语句子结束符
            string[] separators = { ". ", "! ", "? ", "。", "！", "？", "\n" };

            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                foreach (string sep in separators)
                {
                    // The bounds test keeps Substring from running past the end when a separator
                    // is longer than the text that remains.
                    if (i + sep.Length <= text.Length &&
                        text.Substring(i, sep.Length) == sep)
                    {
                        string sentence = text.Substring(start, i + sep.Length - start);
                        if (!string.IsNullOrWhiteSpace(sentence))
                        {
                            sentences.Add(sentence.Trim());
                        }
                        start = i + sep.Length;
                        // Moves past the whole separator, minus one for the loop increment, so a
                        // two-character separator is not matched again at its second character.
                        i += sep.Length - 1;
                        break;
                    }
                }
            }

            // 添加最后一个句子
            if (start < text.Length)
            {
                // Text after the last separator, or the whole text when there is no separator,
                // becomes the final sentence.
                string lastSentence = text.Substring(start);
                if (!string.IsNullOrWhiteSpace(lastSentence))
                {
                    sentences.Add(lastSentence.Trim());
                }
            }

            return sentences;
        }

        /// <summary>
        /// 分割过长的德语句子
        /// </summary>
        private List<string> SplitLongGermanSentence(string sentence, int maxLength)
        {
            // Cuts one over-long sentence until the rest fits in maxLength. Each pass chooses, in
            // order, the latest clause separator at or before position maxLength, then the latest
            // space, then a hard cut at maxLength.
            List<string> segments = new List<string>();

            // 德语语法分割点
            string[] grammarSeparators = {
                ", ", " und ", " oder ", " aber ", " denn ", " dass ", " weil ", " wenn "
            };

            string remainingText = sentence;

            while (remainingText.Length > maxLength)
            {
                int bestSplitPoint = -1;
                string bestSeparator = "";

                foreach (string separator in grammarSeparators)
                {
                    // Searches backward from position maxLength, so any match found lies in the
                    // first maxLength characters.
                    int index = remainingText.LastIndexOf(separator, maxLength);
                    // The latest position across all separators wins. When two separators match at
                    // the same index, the one earlier in the list is kept. A match at index 0 is
                    // ignored, so a pass never produces an empty piece.
                    if (index > 0 && index > bestSplitPoint)
                    {
                        bestSplitPoint = index;
                        bestSeparator = separator;
                    }
                }

                if (bestSplitPoint > 0)
                {
                    // The separator stays at the end of the piece. For example, a cut at ", "
                    // leaves the comma on the first piece, and Trim removes the trailing space.
                    string segment = remainingText.Substring(0, bestSplitPoint + bestSeparator.Length);
                    segments.Add(segment.Trim());
                    remainingText = remainingText.Substring(bestSplitPoint + bestSeparator.Length);
                }
                else
                {
                    // 没有找到合适的分割点，按空格分割
                    int lastSpace = remainingText.LastIndexOf(' ', maxLength);
                    // A space at index 0 is ignored, just as a separator match at index 0 is
                    // above. The space itself is dropped from both pieces.
                    if (lastSpace > 0)
                    {
                        segments.Add(remainingText.Substring(0, lastSpace).Trim());
                        remainingText = remainingText.Substring(lastSpace + 1);
                    }
                    else
                    {
                        // 强制截断
                        segments.Add(remainingText.Substring(0, maxLength).Trim());
                        // Used when the first maxLength characters contain no space after index 0.
                        // Every pass removes at least one character, so the loop ends.
                        remainingText = remainingText.Substring(maxLength);
                    }
                }
            }

            // 添加剩余部分
            if (!string.IsNullOrWhiteSpace(remainingText))
            {
                // The remainder is at most maxLength long here. Whitespace alone is discarded.
                segments.Add(remainingText.Trim());
            }

            return segments;
        }

        /// <summary>
        /// 荷兰语分段 - 与德语类似但有细微差别
        /// </summary>
        private List<string> GetDutchSegments(string text, int maxLength)
        {
            // 荷兰语的处理方式与德语相似
            return GetGermanSegments(text, maxLength);
        }

        /// <summary>
        /// 北欧语言分段
        /// </summary>
        private List<string> GetNordicSegments(string text, int maxLength)
        {
            // Groups sentences using a limit 15 characters below maxLength. With the Nordic length
            // of 150 the target is therefore 135.
            List<string> segments = new List<string>();

            // 北欧语言句子结构类似德语，但词汇变化规则不同
            string[] separators = {
                ". ", "! ", "? ", "; ", ": ", "\n"
            };

            List<string> sentences = SplitIntoSentences(text, separators);

            if (sentences.Count <= 1)
            {
                // One sentence or none means nothing to group, so the whole text is packed word by
                // word with the reduced limit, for example 135.
                return GetWordBoundarySegments(text, maxLength - 15); // 为词形变化留出更多空间
            }

            StringBuilder currentSegment = new StringBuilder();
            // Only the grouping and the word split use this reduced limit. The test for a long
            // sentence below still compares with the full maxLength.
            int safeMaxLength = maxLength - 15; // 为词形变化留出额外空间

            foreach (string sentence in sentences)
            {
                // A sentence above maxLength is split word by word at safeMaxLength. A sentence
                // between the two limits, for example 140 characters with limits 135 and 150, is
                // kept whole as its own segment.
                if (sentence.Length > maxLength)
                {
                    // 超长句子需要特别处理
                    if (currentSegment.Length > 0)
                    {
                        segments.Add(currentSegment.ToString().Trim());
                        currentSegment.Clear();
                    }

                    List<string> subSegments = GetWordBoundarySegments(sentence, safeMaxLength);
                    segments.AddRange(subSegments);
                }
                else if (currentSegment.Length + sentence.Length + 1 > safeMaxLength && currentSegment.Length > 0)
                {
                    segments.Add(currentSegment.ToString().Trim());
                    currentSegment.Clear();
                    currentSegment.Append(sentence);
                }
                else
                {
                    if (currentSegment.Length > 0)
                        currentSegment.Append(" ");
                    currentSegment.Append(sentence);
                }
            }

            if (currentSegment.Length > 0)
            {
                segments.Add(currentSegment.ToString().Trim());
            }

            return segments;
        }

        /// <summary>
        /// 斯拉夫语分段 - 俄语、波兰语等，包括复杂的格变化
        /// </summary>
        private List<string> GetSlavicSegments(string text, int maxLength)
        {
            // 斯拉夫语有复杂的格变化和前缀后缀，需要特别小心
            return GetWordBoundarySegments(text, maxLength - 10); // 为词形变化预留空间
        }

        /// <summary>
        /// 罗曼语系分段
        /// </summary>
        private List<string> GetRomanceSegments(string text, int maxLength)
        {
            // Groups sentences at the full maxLength. A sentence longer than the limit is not cut
            // here and is left for ValidateSegments.
            List<string> segments = new List<string>();

            // 罗曼语系动词变位复杂，需要避免分割动词变位
            string[] separators = {
                ". ", "! ", "? ", "; ", ": ", "\n"
            };

            List<string> sentences = SplitIntoSentences(text, separators);

            if (sentences.Count <= 1)
            {
                // With no more than one sentence, grouping has no effect, so a word split is used
                // instead.
                return GetWordBoundarySegments(text, maxLength);
            }

            StringBuilder currentSegment = new StringBuilder();

            foreach (string sentence in sentences)
            {
                // Same packing rule as GetSentenceBoundarySegments, but with a different separator
                // list that includes ": " and "; ".
                if (currentSegment.Length + sentence.Length + 1 > maxLength && currentSegment.Length > 0)
                {
                    segments.Add(currentSegment.ToString().Trim());
                    currentSegment.Clear();
                }

                if (currentSegment.Length > 0)
                    currentSegment.Append(" ");
                currentSegment.Append(sentence);
            }

            if (currentSegment.Length > 0)
            {
                segments.Add(currentSegment.ToString().Trim());
            }

            return segments;
        }

        /// <summary>
        /// 匈牙利语分段 - 黏着语特点，需要按语法结构分割
        /// </summary>
        private List<string> GetHungarianSegments(string text, int maxLength)
        {
            // 匈牙利语是黏着语，词汇会粘合在一起
            return GetWordBoundarySegments(text, maxLength - 15);
        }

        /// <summary>
        /// 希腊语分段 - 复杂的变格系统
        /// </summary>
        private List<string> GetGreekSegments(string text, int maxLength)
        {
            // 希腊语有复杂的变格和变位系统
            return GetWordBoundarySegments(text, maxLength - 15);
        }

        /// <summary>
        /// 中东语言分段 - 阿拉伯语、土耳其语等
        /// </summary>
        private List<string> GetMiddleEasternSegments(string text, int maxLength)
        {
            // 阿拉伯语等语言有特殊的书写方向和连接规则
            return GetWordBoundarySegments(text, maxLength - 10);
        }

        /// <summary>
        /// 南亚语言分段 - 印地语、印尼语等
        /// </summary>
        private List<string> GetSouthAsianSegments(string text, int maxLength)
        {
            // 某些南亚语言可能有特殊的连接规则
            return GetWordBoundarySegments(text, maxLength);
        }

        /// <summary>
        /// 辅助方法：按分隔符分割句子
        /// </summary>
        private List<string> SplitIntoSentences(string text, string[] separators)
        {
            // Used by the generic, Nordic and Romance splitters. It works like
            // SplitGermanSentences: separators are tried in list order at each position, the first
            // match ends a sentence and is kept on it, and whitespace-only pieces are dropped.
            List<string> sentences = new List<string>();

            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                foreach (string sep in separators)
                {
                    if (i + sep.Length <= text.Length &&
                        text.Substring(i, sep.Length) == sep)
                    {
                        // The sentence runs from the previous cut through the end of the
                        // separator, so its punctuation stays attached.
                        string sentence = text.Substring(start, i + sep.Length - start);
                        if (!string.IsNullOrWhiteSpace(sentence))
                        {
                            sentences.Add(sentence.Trim());
                        }
                        start = i + sep.Length;
                        // Skips the rest of the matched separator, so it cannot also end a second
                        // sentence.
                        i += sep.Length - 1;
                        break;
                    }
                }
            }

            // 添加最后一个句子
            if (start < text.Length)
            {
                // Collects the text after the last separator, or the whole text when nothing
                // matched.
                string lastSentence = text.Substring(start);
                if (!string.IsNullOrWhiteSpace(lastSentence))
                {
                    sentences.Add(lastSentence.Trim());
                }
            }

            return sentences;
        }

        /// <summary>
        /// 验证分段结果，确保没有超长段落
        /// </summary>
        private List<string> ValidateSegments(List<string> segments, int maxLength)
        {
            // Allows segments up to 50 characters over the limit. Only longer ones are cut again
            // by word boundary at the plain maxLength. For example, with a limit of 180, a
            // 220-character segment stays as it is and a 240-character one is split.
            List<string> validatedSegments = new List<string>();

            foreach (string segment in segments)
            {
                // This catches whole sentences that the sentence-grouping splitters left
                // oversized.
                if (segment.Length > maxLength + 50) // 允许少量超出
                {
                    // 对于特别长的段落，进行额外分割
                    Console.WriteLine($"发现超长段落 ({segment.Length} 字符)，进一步拆分");

                    // 使用词边界分割来处理超长段落
                    List<string> subSegments = GetWordBoundarySegments(segment, maxLength);
                    validatedSegments.AddRange(subSegments);
                }
                else
                {
                    validatedSegments.Add(segment);
                }
            }

            return validatedSegments;
        }

        /// <summary>
        /// 异步翻译主方法
        /// </summary>
        private async Task TranslateTextAsync(CancellationToken cancellationToken)
        {
            // 获取动态分段长度
            string sourceLang = GetSourceLanguageCode();
            // Drives one translation run. It chooses the length and splits the text, then
            // translates the segments strictly one after another, updating the window title for
            // each, and finally shows the joined text once.
            int actualSegmentLength = GetDynamicSegmentLength(sourceLang);

            Console.WriteLine($"源语言: {sourceLang}, 分段长度: {actualSegmentLength}");

            // 使用智能分段
            List<string> segments = GetSmartSegments(str, actualSegmentLength);

            // Logged after splitting. str still holds the text that Window_Loaded cleaned of line
            // breaks.
            Console.WriteLine($"原文长度: {str.Length} 字符，分为 {segments.Count} 段");

            // GetSmartSegments returns an empty list only for empty text, and Window_Loaded
            // returns before this call in that case.
            if (segments.Count == 0)
            {
                this.ShowErrorMessage("文本分段失败");
                return;
            }

            // 记录每段的预览
            for (int i = 0; i < Math.Min(segments.Count, 5); i++)
            {
                // Log previews cover only the first five segments, each cut to 80 characters.
                string preview = segments[i].Length > 80 ? segments[i].Substring(0, 80) + "..." : segments[i];
                Console.WriteLine($"段 {i + 1} ({segments[i].Length}字符): {preview}");
            }

            // Collects translated segments, or source text for failed ones, in segment order.
            StringBuilder finalResult = new StringBuilder();
            // Built once per run, so every segment goes to the same server with the same language
            // pair.
            string url = GetRequestUrl();
            int maxRetries = 3;
            // GetTransResultAsync gives empty text or this network text on failure; any other reply
            // is a translation, whatever words it holds.
            string networkError = ResourseUtils.FindResourceKey("Networkexception") ?? "网络异常";

            for (int i = 0; i < segments.Count; i++)
            {
                // Checked before each segment, so a cancel takes effect between segments or during
                // one of the awaited delays.
                cancellationToken.ThrowIfCancellationRequested();

                // 更新进度
                this.UpdateProgress(i + 1, segments.Count);

                // Reset for each segment so the retry loop starts with an empty result.
                string result = null;
                // Each segment gets up to three attempts. The wait grows with the attempt count:
                // 500 ms after the first failure, 1000 ms after the second, and none after the
                // third. Only a non-empty reply other than the network text ends the attempts
                // early.
                int retryCount = 0;

                // 重试机制
                while (retryCount < maxRetries && string.IsNullOrEmpty(result))
                {
                    try
                    {
                        // Returns the translation, an empty string, or the network text. It throws
                        // only for cancellation, or for an exception raised before its own try
                        // block.
                        result = await this.GetTransResultAsync(segments[i], url, cancellationToken);

                        // 检查结果是否有效
                        if (!string.IsNullOrEmpty(result) &&
                            result != networkError)
                        {
                            // When the reply is the network text, which is not empty, the loop
                            // condition fails after the 500 ms wait. No further attempt is made,
                            // and the segment falls back to its source text.
                            break; // 成功则退出重试
                        }

                        // Counts an empty reply as a failed attempt.
                        retryCount++;
                        if (retryCount < maxRetries)
                        {
                            Console.WriteLine($"分段 {i + 1} 翻译失败，重试 {retryCount}/{maxRetries}");
                            await Task.Delay(500 * retryCount, cancellationToken);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A cancellation thrown inside the try is also caught here. The Task.Delay
                        // below, or the later delay and checks, then throw it again with the
                        // cancelled token, so it still reaches Window_Loaded.
                        Console.WriteLine($"分段 {i + 1} 异常: {ex.Message}");
                        retryCount++;
                        if (retryCount < maxRetries)
                        {
                            await Task.Delay(500 * retryCount, cancellationToken);
                        }
                    }
                }

                // 处理翻译结果
                if (!string.IsNullOrEmpty(result) &&
                    result != networkError)
                {
                    // Only a reply that is not empty and not the network text is used.
                    finalResult.Append(result);

                    // 智能添加分隔符
                    if (i < segments.Count - 1)
                    {
                        // No separator is added after the last segment. Between segments,
                        // AddSmartSeparator decides from the translated text's last character.
                        AddSmartSeparator(finalResult, result);
                    }
                }
                else
                {
                    // 翻译失败时的处理
                    Console.WriteLine($"分段 {i + 1} 翻译最终失败，使用原文");
                    // The untranslated segment keeps its place in the output, so no text is lost.
                    // It is always followed by a space unless it is the last segment.
                    finalResult.Append(segments[i]);
                    // 使用空格作为默认分隔符
                    if (i < segments.Count - 1)
                    {
                        finalResult.Append(" ");
                    }
                }

                // 控制请求频率，避免被限
                await Task.Delay(150, cancellationToken);

                // 清理本段资源
                result = null;
            }

            // 显示完整结果
            string completeText = finalResult.ToString();
            // Runs even when every segment failed, in which case the shown text is the source text
            // split and rejoined with spaces.
            this.ShowTranslationResult(completeText);
        }

        /// <summary>
        /// 智能添加段落分隔符
        /// </summary>
        private void AddSmartSeparator(StringBuilder result, string segment)
        {
            // Adds a space unless the translated segment ends with one of the listed marks. For
            // example, "Hallo" gets a space after it, while a segment ending in "." or "。" is
            // followed directly by the next segment.
            if (string.IsNullOrEmpty(segment))
                return;

            // 检查段落末尾的标点符号
            char lastChar = segment[segment.Length - 1];

            // 常见的标点符号作为分隔符
            if (lastChar == '。' || lastChar == '.' ||
                lastChar == '！' || lastChar == '!' ||
                lastChar == '？' || lastChar == '?' ||
                lastChar == '；' || lastChar == ';' ||
                lastChar == '”' || lastChar == '"' ||
                lastChar == '）' || lastChar == ')')
            {
                // 这些标点符号本身就是很好的分隔符，不需要额外添加
                return;
            }

            // 对于其他情况，添加空格作为分隔符
            result.Append(" ");
        }

        /// <summary>
        /// 更新进度显示
        /// </summary>
        private void UpdateProgress(int current, int total)
        {
            // Invoke makes the title change run on the window's dispatcher thread. For example,
            // the third of seven segments shows "3/7".
            this.Dispatcher.Invoke(new Action(() =>
            {
                Title = $"翻译中... {current}/{total}";
            }));
        }

        /// <summary>
        /// 获取请求URL
        /// </summary>
        private string GetRequestUrl()
        {
            // Joins the configured server address with a fixed query and the source and target
            // language values, inserted unencoded. The segment text is not part of the URL;
            // RequestTranslationAsync sends it in the POST body.
            return Properties.Settings.Default.TranslateServer + "/Translate/Handler.ashx?action=getTransRes&sign=YOUR_SIGN&time=1514425625&slang=" + InitialLanguage.GoogleTrans + "&alang=" + TransLanguage.TraLanguage + "";
        }

        /// <summary>
        /// 异步获取单段翻译结果
        /// </summary>
        private async Task<string> GetTransResultAsync(string text, string url, CancellationToken cancellationToken)
        {
            // Turns the server reply into translated text. It returns the empty string for an
            // empty reply, a non-zero code, unreadable JSON or a reply with no known text field.
            // It returns the network text for a WebException and rethrows cancellation. The caller
            // relies on these two markers to decide retries.
            try
            {
                // 详细日志
                Console.WriteLine($"请求翻译: [{text.Length}字符] {text.Substring(0, Math.Min(50, text.Length))}...");

                // 发送请求
                string result = await RequestTranslationAsync(text, url, cancellationToken);

                // An empty body is handled before parsing, because DeserializeObject has nothing
                // to read there.
                if (string.IsNullOrEmpty(result))
                {
                    Console.WriteLine("翻译接口返回空结果");
                    return string.Empty;
                }

                // 尝试解析响应
                try
                {
                    // A reply that is valid JSON but not an object makes this cast throw
                    // InvalidCastException. The outer general catch turns that into the empty
                    // string.
                    JObject jo = (JObject)JsonConvert.DeserializeObject(result);

                    // 检查错误码
                    if (jo["code"] != null && jo["code"].ToString() != "0")
                    {
                        // A missing "code" field is accepted as success, and only a present value
                        // other than "0" counts as an error.
                        Console.WriteLine($"翻译接口返回错误码: {jo["code"]}, 错误信息: {jo["msg"]}");
                        return string.Empty;
                    }

                    // 优先选择最可能的结构
                    string translatedText = null;

                    // 格式1: {"code": "0", "Msg": "译文", ...}
                    if (jo["Msg"] != null)
                        translatedText = jo["Msg"].ToString();

                    // 格式2: {"code": "0", "msg": "译文", ...}
                    else if (jo["msg"] != null)
                        translatedText = jo["msg"].ToString();

                    // 格式3: {"data": {"result": "译文"}, ...}
                    else if (jo["data"]?["result"] != null)
                        translatedText = jo["data"]["result"].ToString();

                    // 格式4: {"trans_result": "译文", ...}
                    else if (jo["trans_result"] != null)
                        translatedText = jo["trans_result"].ToString();

                    // 格式5: {"result": "译文", ...}
                    else if (jo["result"] != null)
                        translatedText = jo["result"].ToString();

                    // The fields are tried in a fixed order: "Msg", "msg", "data.result",
                    // "trans_result", "result". JObject lookups are case-sensitive, so "Msg" and
                    // "msg" are separate. The first field present decides the result even if its
                    // text is empty.
                    if (!string.IsNullOrEmpty(translatedText))
                    {
                        Console.WriteLine($"翻译成功: {translatedText.Substring(0, Math.Min(50, translatedText.Length))}...");
                        return translatedText;
                    }

                    Console.WriteLine("无法提取翻译结果");
                    return string.Empty;
                }
                catch (JsonException ex)
                {
                    Console.WriteLine($"JSON解析失败: {ex.Message}");
                    return string.Empty;
                }
            }
            catch (WebException ex)
            {
                Console.WriteLine($"网络异常: {ex.Message}");
                // Only this path returns the network text. TranslateTextAsync compares against the
                // same resource lookup to tell a network failure apart from a translation.
                return ResourseUtils.FindResourceKey("Networkexception") ?? "网络异常";
            }
            catch (OperationCanceledException)
            {
                // Rethrown so that cancellation is not turned into a retryable empty result here.
                throw; // 重新抛出取消异常
            }
            catch (Exception ex)
            {
                Console.WriteLine($"翻译异常: {ex.Message}");
                // Any other failure, including a cast error from parsing, counts as an empty reply
                // so that the caller retries.
                return string.Empty;
            }
        }

        /// <summary>
        /// 异步发送HTTP请求
        /// </summary>
        private async Task<string> RequestTranslationAsync(string text, string url, CancellationToken cancellationToken)
        {
            // 使用更高效的编码方式
            string encodedText = Uri.EscapeDataString(text);

            // Posts one segment as a form field and returns the raw response body.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // HttpWebRequest applies this value only to synchronous calls. The async calls below
            // get the same limit through the timer set up further down.
            request.Timeout = 60000; // 1分钟超时

            // The text is percent-encoded, so spaces and reserved characters inside the segment
            // cannot break the form body.
            string postData = "&text=" + encodedText;
            byte[] data = Encoding.UTF8.GetBytes(postData);
            // The length is counted in UTF-8 bytes, not characters, because a non-ASCII character
            // needs several bytes.
            request.ContentLength = data.Length;

            // 在后台任务中执行请求
            return await Task.Run(async () =>
            {
                try
                {
                    // Timeout applies only to synchronous calls, so the request is aborted when
                    // the timeout passes or the token is cancelled.
                    using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                    using (timeout.Token.Register(request.Abort))
                    {
                        // One linked source fires either on caller cancellation or after 60
                        // seconds. Both paths call request.Abort through the registration above,
                        // which makes the pending async call fail with a WebException.
                        timeout.CancelAfter(request.Timeout);
                        // 异步获取请求流
                        using (Stream reqStream = await request.GetRequestStreamAsync())
                        {
                            // The token is passed here too, so a cancel during the body write
                            // stops the write directly.
                            await reqStream.WriteAsync(data, 0, data.Length, cancellationToken);
                        }

                        // 异步获取响应
                        using (HttpWebResponse response = (HttpWebResponse)await request.GetResponseAsync())
                        {
                            // The body is read as UTF-8 whatever charset the response declares.
                            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                            {
                                return await reader.ReadToEndAsync();
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Kept separate so cancellation passes on without the failure log line.
                    throw;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"HTTP请求失败: {ex.Message}");
                    // Rethrown after logging, so GetTransResultAsync can treat WebException and
                    // other errors differently.
                    throw;
                }
            }, cancellationToken);
        }

        /// <summary>
        /// 显示翻译结果
        /// </summary>
        private void ShowTranslationResult(string result)
        {
            // Both the title and the document are set on the dispatcher thread. The full-width
            // colon after the label is what SaveBtn_Click later searches for to cut the label off.
            this.transRich.Dispatcher.Invoke(new Action(() =>
            {
                Title = "翻译结果";
                FlowDocument flowDocument = new FlowDocument(new Paragraph(new Run(ResourseUtils.FindResourceKey("Translation") + "：\n    " + result)))
                {
                    LineHeight = 30
                };
                this.transRich.Document = flowDocument;
            }));
        }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        private void ShowErrorMessage(string errorMessage)
        {
            // Uses the same label-colon layout as the result view, so saving an error text keeps
            // only the message after the colon.
            this.transRich.Dispatcher.Invoke(new Action(() =>
            {
                FlowDocument flowDocument = new FlowDocument(new Paragraph(new Run(ResourseUtils.FindResourceKey("Translation") + "：\n    " + errorMessage)))
                {
                    LineHeight = 30
                };
                this.transRich.Document = flowDocument;
            }));
        }
        /// <summary>
        /// Cancels the run and ends the whole process, not just this window. Cancel comes before
        /// Dispose because disposing a source does not cancel it.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
                cts = null;
            }
            if (th != null)
            {
                th.Abort();
                th = null;
            }
            // Environment.Exit ends the process at once with the current exit code, so no further
            // window close logic runs.
            Environment.Exit(Environment.ExitCode);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is pressed, so the check keeps other mouse
            // buttons from raising an exception.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Stops any running translation the same way as Close_Click, but closes only this window
        /// and shows the earlier window again.
        /// </summary>
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
                cts = null;
            }
            if (th != null)
            {
                th.Abort();
                th = null;
            }
            this.Close();
            // Shown after this window closes. The cancelled run then stops at its next
            // cancellation check.
            sTTWindow.Show();
        }

        private void PartMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Saves only the text after the label in the current document, whether that is a
        /// translation or an error message, to a new file named with a timestamp.
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.transRich.Document == null)
                return;

            // 获取RichTextBox的全部内容
            TextRange textRange = new TextRange(this.transRich.Document.ContentStart, this.transRich.Document.ContentEnd);
            // TextRange.Text reads the plain text of the document, including the label line and
            // its line break.
            string all = textRange.Text;

            // 找到第一个冒号位置，只保存冒号后面的翻译内容
            int colonIndex = all.IndexOf("：");
            // The cut happens only when text follows the first full-width colon. For example,
            // "Label：\n    Hello" becomes "\n    Hello", and after the cleanup below it becomes "
            // Hello".
            if (colonIndex >= 0 && colonIndex + 1 < all.Length)
            {
                all = all.Substring(colonIndex + 1);
            }

            // 移除换行符并清理空格
            all = all.Replace("\n", "").Trim();

            // 添加四个空格作为段落首行缩进，确保格式一致
            all = "    " + all;

            // 检查是否为空或者只包含空格
            if (string.IsNullOrEmpty(all) || all == "    ")
            {
                // After the four-space prefix the string can no longer be empty, so only the bare
                // prefix means there is nothing to save.
                MessageBox.Show(ResourseUtils.FindResourceKey("NoTranslationContent"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            try
            {
                // 确保目录存在
                if (!Directory.Exists(FilePath.TextPath))
                {
                    Directory.CreateDirectory(FilePath.TextPath);
                }

                // 生成文件名，添加语言代码
                string tralanguage = TransLanguage.TraLanguage;
                // Takes the last two characters of the target language setting, for example "CN"
                // from "zh-CN". A value shorter than two characters uses "trans".
                string suffix = tralanguage.Length >= 2 ? tralanguage.Substring(tralanguage.Length - 2) : "trans";
                // The timestamp has second precision, so two saves in the same second share one
                // file name.
                string filePath = FilePath.TextPath + "\\TransLate" + DateTime.Now.ToString("yyyyMMddHHmmss") + suffix + ".txt";

                // 根据语言类型保存文件
                if (tralanguage.Contains("CN") || tralanguage.Contains("TW") || tralanguage.Contains("HK"))
                {
                    // 中文编码
                    using (StreamWriter sw = new StreamWriter(filePath, true, Encoding.UTF8))
                    {
                        // Opened in append mode. Encoding.UTF8 writes a byte order mark when the
                        // file is new, and this is the only difference from the other branch.
                        sw.WriteLine(all);
                    }
                }
                else
                {
                    // 其他语言
                    using (StreamWriter sw = new StreamWriter(filePath))
                    {
                        // This constructor overwrites the file and writes UTF-8 without a byte
                        // order mark.
                        sw.WriteLine(all);
                    }
                }

                MessageBox.Show(ResourseUtils.FindResourceKey("Savesuccessfully"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                // Directory and file errors are reported with their message instead of escaping
                // the click handler.
                MessageBox.Show("error: " + ex.Message, "error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

    }
}
