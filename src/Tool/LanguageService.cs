/*
 * Swaps the application's first merged resource dictionary to change the interface language.
 * Registered windows get their Language property updated so formatting follows the language.
 * CurrentLanguage records the loaded code, and ResourseUtils reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace DRABEVIK.Tool
{
    /// <summary>
    /// 界面语言：App.xaml 先载入 zh_cn，切换时换成 Lang 下的另一个字典
    /// </summary>
    public static class LanguageService
    {
        private static readonly List<Window> windows = new List<Window>();

        /// <summary>
        /// 已载入的字典：zh_cn、en_us 或 zh_tw
        /// </summary>
        public static string CurrentLanguage { get; private set; } = Param.ResourseUtils.zh_cn;

        /// <summary>
        /// 登记窗口，窗口的语言随切换变化
        /// </summary>
        public static void RegisterWindow(Window window)
        {
            windows.Add(window);
            // Removing the window on close keeps the list to open windows, so the loop in
            // SwitchLanguage never touches a closed window.
            window.Closed += (s, e) => windows.Remove(window);
            // XmlLanguage needs a hyphenated tag, so for example "zh_cn" becomes "zh-cn".
            window.Language = XmlLanguage.GetLanguage(CurrentLanguage.Replace('_', '-'));
        }

        /// <summary>
        /// 载入 language 的字典，替换应用资源中的旧字典；DynamicResource 与 FindResourceKey 随之更新
        /// </summary>
        public static void SwitchLanguage(string language)
        {
            ResourceDictionary dictionary = new ResourceDictionary();
            dictionary.Source = new Uri("pack://application:,,,/Lang/" + language + ".xaml");
            // Index 0 must already hold a language dictionary. CurrentLanguage changes only after
            // this assignment runs, so a failed load leaves it unchanged.
            Application.Current.Resources.MergedDictionaries[0] = dictionary;
            CurrentLanguage = language;
            foreach (Window window in windows)
            {
                window.Language = XmlLanguage.GetLanguage(language.Replace('_', '-'));
            }
        }
    }
}
