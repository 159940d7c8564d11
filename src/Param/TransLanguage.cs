/*
 * Holds the translation target language, shared statically with the request URL and file naming.
 */
namespace DRABEVIK.Param
{
    /// <summary>
    /// 翻译的目标语言
    /// </summary>
    public static class TransLanguage
    {
        public static string TraLanguage;
        public static string TraLanguageName;
    }
}
