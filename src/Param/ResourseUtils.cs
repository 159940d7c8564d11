/*
 * Gives the rest of the program one shared instance for reading and switching the interface
 * language. It passes each switch to LanguageService and reads the current language back from it.
 * The static FindResourceKey reads localized text from application resources.
 */
using System;
using System.Windows;
using DRABEVIK.Tool;

namespace DRABEVIK.Param
{
    /// <summary>
    /// 界面语言的资源
    /// </summary>
    public class ResourseUtils
    {
        public const string zh_cn = "zh_cn";
        public const string en_us = "en_us";
        public const string zh_tw = "zh_tw";

        private static readonly ResourseUtils instance = new ResourseUtils();

        public static ResourseUtils getInstance()
        {
            return instance;
        }

        /// <summary>
        /// 当前界面语言：0 简体中文，1 English，2 繁體中文 (主界面语言框的顺序)
        /// </summary>
        public int CurLanguage
        {
            // IndexOf returns -1 when CurrentLanguage is none of the three codes. For example,
            // "en_us" gives 1.
            get { return Array.IndexOf(new string[] { zh_cn, en_us, zh_tw }, LanguageService.CurrentLanguage); }
        }

        /// <summary>
        /// 切换界面语言
        /// </summary>
        public void switchLanguge(string language)
        {
            LanguageService.SwitchLanguage(language);
        }

        /// <summary>
        /// 当前语言字典中 key 的文本，没有时为 null
        /// </summary>
        public static string FindResourceKey(string key)
        {
            // The as cast gives null for a missing key and also for a resource that is not a
            // string.
            return Application.Current.TryFindResource(key) as string;
        }
    }
}
