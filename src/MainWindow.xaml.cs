/*
 * Start window: it checks an activation flag in the registry, picks the interface language from
 * the thread culture, loads or renews an API access token, and leads either to the file list or to
 * speech-to-text on a chosen audio file. The token is cached in token.dat as a token line followed
 * by an expiry line in seconds, and the one in use is put into BaiduParam.APIAccessToken. Choosing
 * an audio file clears the temp folder, hands the path over through FilePath.FilePath1 and opens
 * STTWindow. Both ways out only hide this window, because ListWindow looks it up through
 * Application.Current.Windows to return to it.
 */
using DRABEVIK.Tool;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using Microsoft.Win32;
using System.Threading;
using System.ComponentModel;
using DRABEVIK.Param;

namespace DRABEVIK
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary> 
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Next(arr.Length) yields 0 to Length - 1, so a three-item array gives index 0, 1 or 2; an
        /// empty array gives 0 and arr[0] throws IndexOutOfRangeException.
        /// </summary>
        public string GetRandom(string[] arr)
        {
            Random random = new Random();
            int index = random.Next(arr.Length);
            return arr[index];
        }

       private BackgroundWorker backworker = new BackgroundWorker();

        /// <summary>
        /// Maps the thread culture name to a resource language by substring, checked in order:
        /// "zh-CN" matches first, a name such as "zh-Hant-TW" goes to zh_tw, "en-US" to en_us, and
        /// any other culture leaves the language unchanged.
        /// </summary>
        public void IsChineseSimple()
        {
            if (Thread.CurrentThread.CurrentCulture.Name.Contains("zh-CN"))
            {
                ResourseUtils.getInstance().switchLanguge(ResourseUtils.zh_cn);
            }

            else if (Thread.CurrentThread.CurrentCulture.Name.Contains("zh-Han"))
            {
                ResourseUtils.getInstance().switchLanguge(ResourseUtils.zh_tw);
            }
            else if (Thread.CurrentThread.CurrentCulture.Name.Contains("en"))
            {
                ResourseUtils.getInstance().switchLanguge(ResourseUtils.en_us);
                // Only the English branch moves the recognition language box, to its third item.
                comboBox1.SelectedIndex = 2;
            }
        }
        bool selectStatus = false;
        /// <summary>
        /// Path of the audio file last chosen in OpenDialog.
        /// </summary>
        string filePath = string.Empty;
        /// <summary>
        /// Token taken from token.dat or newly fetched, then copied into BaiduParam.APIAccessToken.
        /// </summary>
        string accessToken = string.Empty;
        string sad = string.Empty;
        string sgh = string.Empty;
        public MainWindow()
        {
            InitializeComponent();
            // IsFollow turns true once WriteRsg has stored the registry value, so the activation
            // panel is shown only until then.
            if (!IsFollow())
            {
                this.isfollow.Visibility = Visibility.Visible;
                Txt.Focus();
                DRABEVIK.Tool.Regedit.GetStrAccess();
            }

            DRABEVIK.Tool.LanguageService.RegisterWindow(this);
            IsChineseSimple();
            string[] tokenLines = null;
            // With no cache a new token is fetched and token.dat is read straight afterwards; if
            // the file still does not exist, ReadAllLines throws FileNotFoundException.
            if (!System.IO.File.Exists("token.dat"))
            {
                accessToken = DRABEVIK.Param.Token.GetStrAccess();
                tokenLines = System.IO.File.ReadAllLines("token.dat");
            }
            else
            {
                tokenLines = System.IO.File.ReadAllLines("token.dat");
                if (Convert.ToInt32(tokenLines[1]) > Audiodeal.CurrentTimeToSecond())
                {
                    accessToken = tokenLines[0];
                }
                else
                {
                    accessToken = DRABEVIK.Param.Token.GetStrAccess();
                }
            }
            // Publishes the token through the static BaiduParam.APIAccessToken, where other code
            // reads it.
            BaiduParam.APIAccessToken = accessToken;
            Console.WriteLine("Token----{0}", BaiduParam.APIAccessToken);

            backworker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            backworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);
            backworker.RunWorkerAsync();
        }
        /// <summary>
        /// Stays true until Window_Loaded has set the language box, so selection changes during
        /// construction and XAML loading do nothing.
        /// </summary>
        bool _isInitializing = true;
        private void LanguageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 第一次加载时可能触发事件，跳过处理或仅初始化
            if (_isInitializing)
                return;

            if (LanguageComboBox.SelectedItem == null)
                return;

            var selectedItem = LanguageComboBox.SelectedItem as ComboBoxItem;
            if (selectedItem == null)
                return;

            // The item's Tag holds the language key; an item without a Tag makes ToString throw.
            string selectedTag = selectedItem.Tag.ToString();
            // 防止循环触发：如果选中的语言与当前语言相同，直接返回
            if (selectedTag == LanguageService.CurrentLanguage)
               return;

            LanguageService.SwitchLanguage(selectedTag);  
        }




        // 根据当前语言更新下拉框的选中项
        private void UpdateLanguageComboBox()
        {
            // Maps the current language to a combo index: zh_cn to 0, en_us to 1, zh_tw to 2; any
            // other value keeps the present selection.
            string currentLang = DRABEVIK.Tool.LanguageService.CurrentLanguage;
            // 暂时解绑事件处理程序，以防触发递归
            LanguageComboBox.SelectionChanged -= LanguageComboBox_SelectionChanged;

            if (currentLang == "zh_cn")
            {
                LanguageComboBox.SelectedIndex = 0;
            }
            else if (currentLang == "en_us")
            {
                LanguageComboBox.SelectedIndex = 1;
            }
            else if (currentLang == "zh_tw")
            {
                LanguageComboBox.SelectedIndex = 2;
            }
            // 恢复事件处理程序
            LanguageComboBox.SelectionChanged += LanguageComboBox_SelectionChanged;
        }

        /// <summary>
        /// 窗口移动
        /// data:2020-5-25
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 退出系统
        /// Date:2020-5-25
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Ends the process outright, which also closes any hidden windows.
            System.Environment.Exit(System.Environment.ExitCode);
        }

        /// <summary>
        /// 最小化
        /// Date:2020-5-25
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mini_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;

        }

        /// <summary>
        /// 跳转录音文件列表界面
        /// Date:2020-5-25
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToList_Click(object sender, RoutedEventArgs e)
        {
            // Hidden rather than closed, since ListWindow finds this instance in
            // Application.Current.Windows for its Back button, and First() throws when there is
            // none.
            this.Hide();
            ListWindow list = new ListWindow();
            list.Show();
        }

        /// <summary>
        /// 选择训练文本
        /// Date: 2020-5-25
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToSTT_Click(object sender, RoutedEventArgs e)
        {
            // The file dialog opens only when Internet.IsConnectInternet reports a connection;
            // otherwise a localized warning is shown.
            if (Internet.IsConnectInternet())
            {
                OpenDialog();
            }
            else
            {
                MessageBox.Show(DRABEVIK.Param.ResourseUtils.FindResourceKey("Ifthenetworkisabnormal"), "", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// 判断是否是首次启动
        /// data:2020-05-19
        /// </summary>
        /// <returns></returns>
        private bool IsFollow()
        {
            // Starts false, so a missing key or a missing value both count as not activated.
            bool first = false;

            RegistryKey rk;
            // Choosing the view by OS bitness makes a 32-bit process on 64-bit Windows read the
            // 64-bit registry instead of the WOW6432Node redirect, the same view WriteRsg writes
            // to.
            if (Environment.Is64BitOperatingSystem)
                rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            else
                rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            // Requests read-write access and full control over the key, not just read access.
            RegistryKey subKey = rk.OpenSubKey("SOFTWARE\\QUAVEBEX", RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.FullControl);
            if (subKey != null)
            {
                // Only the presence of HQ88Reg matters; its stored value is not read.
                if (subKey.GetValue("HQ88Reg") != null)
                {
                    first = true;
                }
                subKey.Close();
                rk.Close();
            }
            else
                first = false;

            return first;
        }

        private void LanguageSwitch_Click(object sender, RoutedEventArgs e)
        {
        }

        private void UpdateLanguageButtonText()
        {
        }




        /// <summary>
        /// 选择文件
        /// data:2020-5-25
        /// </summary>
        private void OpenDialog()
        {

            // Starts in the user's Documents folder; the filter label comes from resources and the
            // pattern accepts MP3, WAV and PCM files.
            OpenFileDialog ofd = new OpenFileDialog()
            {
                InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                Filter = DRABEVIK.Param.ResourseUtils.FindResourceKey("Audiofile") + "|*.MP3;*.WAV;*.PCM",
                RestoreDirectory = false

            };

            // ShowDialog returns a nullable bool, which is true when the user confirmed a file and
            // false on cancel.
            if ((bool)ofd.ShowDialog())
            {
                Console.WriteLine("open file = {0}", ofd);
                filePath = ofd.FileName;
                Console.WriteLine("open file = {0}", filePath);
                if (!string.IsNullOrEmpty(ofd.FileName))
                {
                    selectStatus = true;
                    filePath = ofd.FileName;
                    if (!Directory.Exists(FilePath.TempPath))
                    {
                        Directory.CreateDirectory(FilePath.TempPath);
                    }
                    // Every file left in the temp folder is deleted before the new file is
                    // processed; subfolders are kept.
                    string[] tempfiles = System.IO.Directory.GetFiles(FilePath.TempPath);

                    if (tempfiles.Length != 0)
                    {

                        for (int i = 0; i < tempfiles.Length; i++)
                        {

                            Console.WriteLine("tempFile>>{0}", tempfiles[i]);
                            // File.Delete throws on read-only files, so the read-only flag is
                            // cleared first.
                            if (FileAttributes.ReadOnly == (File.GetAttributes(tempfiles[i]) & FileAttributes.ReadOnly))
                            {
                                {
                                    File.SetAttributes(tempfiles[i], FileAttributes.Normal);//以正常安全性
                                }
                            }

                            File.Delete(tempfiles[i]);
                        }


                    }

                    // The chosen path is placed in the static FilePath.FilePath1 before STTWindow
                    // is created, so it is already set when that window is constructed.
                    FilePath.FilePath1 = filePath;  //这里赋值路径
                    if (selectStatus == true)
                    {
                        selectStatus = false;
                    }


                    // Hidden, not closed, so ListWindow can still find this window later.
                    this.Hide();
                    STTWindow sttwindow = new STTWindow();
                    sttwindow.Show();
                }
            }
        }

        /// <summary>
        /// 后台线程处理方法
        /// Date 2020-02-29
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// 完成工作后调动
        ///  Date-2020-02-29
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        /// <summary>
        /// Reads the recognition language from comboBox1's Tag, which is split on '|' into three
        /// parts; fewer parts throw IndexOutOfRangeException. With the example tag, Dev_pid becomes
        /// "1737", GoogleTrans becomes "en", and RegnitionLanguage becomes the resource text for
        /// the key "English".
        /// </summary>
        private void ComboBox_Selected(object sender, RoutedEventArgs e)
        {
            ComboBoxItem item = (ComboBoxItem)comboBox1.SelectedItem;
            string langInfo = item.Tag.ToString();
            string[] info = langInfo.Split('|'); // 例如 "1737|en|English"
            string devPid = info[0]; // 百度语言代码
            string lang = info[1];
            string languageKey = info[2];
            InitialLanguage.Dev_pid = devPid;
            InitialLanguage.RegnitionLanguage = ResourseUtils.FindResourceKey(languageKey);
            InitialLanguage.GoogleTrans = lang;

            Console.WriteLine(">>>{0},{1},{2}\n", InitialLanguage.Dev_pid, InitialLanguage.RegnitionLanguage, InitialLanguage.GoogleTrans);
        }

        /// <summary>
        /// Sets the language box from the current language and only then enables its handler, so
        /// the initial selection switches nothing.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateLanguageComboBox();
            _isInitializing = false;
        }

        private void Verified_Click(object sender, RoutedEventArgs e)
        {


            try
            {
                // The entered text is trimmed and must equal one of these codes exactly.
                string[] userlist = new string[] { "8060", "8061", "8062", "8063", "8064" };
                if (userlist.Contains(Txt.Text.Trim()))
                {
                    // On a match the panel hides and WriteRsg records activation, so IsFollow
                    // returns true on later starts.
                    isfollow.Visibility = Visibility.Hidden;
                    WriteRsg();
                }
                else
                {
                    MessageBox.Show(DRABEVIK.Param.ResourseUtils.FindResourceKey("Pleaseenterthecorrectactivationcode"));
                }
            }
            catch (Exception)
            {
                // Any exception here shows a failure message and ends the process with exit code
                // 0.
                MessageBox.Show(DRABEVIK.Param.ResourseUtils.FindResourceKey("Verificationfailed"));
                System.Environment.Exit(0);
            }

        }
        /// <summary>
        /// 写入注册表
        /// Date 2020-05-19
        /// </summary>

        private void WriteRsg()
        {
            try
            {
                RegistryKey rk;
                if (Environment.Is64BitOperatingSystem)
                    rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                else
                    rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                // CreateSubKey opens the key if it exists and creates it otherwise; any failure to
                // write under HKLM lands in the catch below.
                RegistryKey subKey = rk.CreateSubKey("SOFTWARE\\QUAVEBEX");
                // The current time is stored, but IsFollow only checks that the value exists.
                subKey.SetValue("HQ88Reg", DateTime.Now.ToString());
                Console.WriteLine(subKey);

                subKey.Close();
                rk.Close();
            }
            catch (Exception)
            {
                // Exits with code 0 after the message, so the program does not go on without the
                // activation record.
                MessageBox.Show(DRABEVIK.Param.ResourseUtils.FindResourceKey("Verificationfailed"));
                System.Environment.Exit(0);
            }

        }
    }
}
