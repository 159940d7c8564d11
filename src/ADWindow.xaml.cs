/*
 * Shows an advertisement splash before the main window opens, and then registers this machine with
 * the license server. On load it asks the ad service for a picture and a link, falls back to a
 * cached local photo and one of two preset links, and starts a one-second countdown if there is a
 * picture to show. Either the countdown reaching zero or the skip button leads into skipshow,
 * which opens the main window and queries the server by machine id, binding the machine only when
 * the query code is not "0". The static ismain flag stops the timer from also running skipshow
 * after a manual skip.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DRABEVIK.Param;

namespace DRABEVIK
{
    /// <summary>
    /// 广告窗口
    /// </summary>
    public partial class ADWindow : Window
    {
        private LoginWindow loginWindow = new LoginWindow();
        /// <summary>
        /// Cleared by the skip button so that TimerTick does not run skipshow a second time;
        /// because it is static, once it is cleared it stays false for any later ADWindow in the
        /// same process.
        /// </summary>
        private static bool ismain = true;
        /// <summary>
        /// Built together with this window, so the main window already exists when skipshow shows
        /// it.
        /// </summary>
        MainWindow backWindow = new MainWindow();
        DispatcherTimer timer = new DispatcherTimer();
        private BitmapImage bitmapImage = new BitmapImage();
        /// <summary>
        /// Seconds left on the skip button; starting from 5, the ticks display 4S down to 0S, and
        /// the sixth tick ends the countdown.
        /// </summary>
        private int countdown = 5;
        string picture = null;
        /// <summary>
        /// Address opened on a click; it stays null if Window_Loaded has not set it, and a click
        /// then does nothing.
        /// </summary>
        string linkUrl = null;
        public ADWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 查询版本
        /// </summary>
        /// <returns></returns>
        private string LookVersion()
        {
            // Posts this machine's id and the version type to the QueryMac action and returns the
            // raw response text, which skipshow parses as JSON with a Code field. The id is
            // HelpUid.UUID with hyphens removed and its first eight characters dropped.
            string result = "";
            //根据主板序列号/Mac地址
            string veni = HelpUid.UUID().Replace("-", "").Substring(8);

            //访问接口
            HttpWebRequest veniheq = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.LicenseServer + "/RecrodHandler.ashx?action=QueryMac");
            veniheq.Method = "Post";
            veniheq.ContentType = "application/x-www-form-urlencoded";
            string veniuty = "&version=" + HelpUid.VersionType + "&mac=" + veni;

            // The body is encoded with the system default code page, and ContentLength is taken
            // from the byte count rather than the character count, because it must match exactly
            // what is written to the request stream.
            byte[] getvenibytes = Encoding.Default.GetBytes(veniuty);
            veniheq.ContentLength = getvenibytes.Length;

            //写入参数
            using (Stream myStream = veniheq.GetRequestStream())
            {
                myStream.Write(getvenibytes, 0, getvenibytes.Length);
                myStream.Close();
            }

            //读取返回值
            HttpWebResponse venisponse = (HttpWebResponse)veniheq.GetResponse();
            Stream wvenistream = venisponse.GetResponseStream();
            // The response is decoded as UTF-8 whatever code page the request used.
            using (StreamReader sr = new StreamReader(wvenistream, System.Text.Encoding.UTF8))
            {
                result = sr.ReadToEnd();
            }

            return result;
        }


        /// <summary>
        /// 绑定版本
        /// </summary>
        /// <returns></returns>
        private string BindVersion()
        {
            // Same request shape as LookVersion, sent to the InsertMacTx action with the same
            // trimmed machine id; skipshow ignores what it returns.
            string result = "";
            //根据主板序列号/Mac地址
            string veni = HelpUid.UUID().Replace("-", "").Substring(8);

            //访问接口
            HttpWebRequest veniheq = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.LicenseServer + "/RecrodHandler.ashx?action=InsertMacTx");
            veniheq.Method = "Post";
            veniheq.ContentType = "application/x-www-form-urlencoded";
            string veniuty = "&mac=" + veni + "&version=" + HelpUid.VersionType;

            byte[] getvenibytes = Encoding.Default.GetBytes(veniuty);
            veniheq.ContentLength = getvenibytes.Length;

            //写入参数
            using (Stream myStream = veniheq.GetRequestStream())
            {
                myStream.Write(getvenibytes, 0, getvenibytes.Length);
                myStream.Close();
            }

            //读取返回值
            HttpWebResponse venisponse = (HttpWebResponse)veniheq.GetResponse();
            Stream wvenistream = venisponse.GetResponseStream();
            using (StreamReader sr = new StreamReader(wvenistream, System.Text.Encoding.UTF8))
            {
                result = sr.ReadToEnd();
            }

            return result;
        }

        private void MediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {

            mediaElement.Play();
        }

        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Moves playback back to one millisecond when the clip ends, so it starts over instead
            // of stopping on its last frame.
            mediaElement.Position = TimeSpan.FromMilliseconds(1);
        }

        /// <summary>
        /// 跳过广告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first so that the timer, which may still be running, will not call skipshow
            // again when it reaches zero.
            ismain = false;
            skipshow();
        }





        /// <summary>
        /// 广告页跳转
        /// </summary>
        private void skipshow()
        {
            // The main window is shown before the blocking license calls, so the user is not left
            // waiting on the ad page while the server replies.
            this.Hide();

            //直接打开主页 
            backWindow.Show();

            //查询版本 
            string result = LookVersion();
            JObject jsonresult = JObject.Parse(result);

            this.Hide();
            // Code "0" means this machine is already on record and nothing more is sent; any other
            // code registers it through BindVersion.
            if (jsonresult["Code"].ToString() == "0")
            {
                //进入主页
            }
            else
            {
                //绑定版本推送mac地址
                BindVersion();
            }

            backWindow.Show();
            // Closing ends this window after the main window is visible; the license result never
            // decides whether the main window opens.
            this.Close();
        }

        /// <summary>
        /// 启动跳转进度条
        /// </summary>
        private void StartCloseTimer()
        {
            // Each call adds one more Tick handler, so this is called only once, from
            // Window_Loaded.
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += new EventHandler(TimerTick);
            timer.Start();
        }
        private void TimerTick(object sender, EventArgs e)
        {
            if (countdown > 0)
            {
                countdown--;
                btn.Content = countdown + "S";
            }
            else
            {
                // Stopping and then unsubscribing the handler ensures skipshow runs at most once
                // from the timer.
                timer.Stop();
                timer.Tick -= new EventHandler(TimerTick);
                if (ismain == true)
                {
                    skipshow();
                }
            }
        }

        /// <summary>
        /// 广告页链接跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            Uri target;
            // Only absolute http or https addresses are opened; a null or relative linkUrl, or any
            // other scheme, makes TryCreate or the scheme check fail, and the click is ignored.
            if (Uri.TryCreate(linkUrl, UriKind.Absolute, out target)
                && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(target.AbsoluteUri);
            }

        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            //获取图片地址
            string result = DRABEVIK.Tool.ADrequesr.GetStrAccess();
            // The ad service answers "0" or null when there is no ad; any other reply must be JSON
            // that contains both pic and url, or the lookups below throw.
            if (result != "0" && result != null)
            {
                JObject jsonresult = JObject.Parse(result);
                picture = jsonresult["pic"].ToString();
                linkUrl = jsonresult["url"].ToString();
                // The remote picture address is kept in FilePath for other code to read.
                FilePath.UrlPath = picture;
                Console.WriteLine(SystemParameters.WorkArea.Height.ToString() + "+" + SystemParameters.WorkArea.Width.ToString());
            }
            else
            {
                picture = null;
                Random random = new Random();
                // Next(1, 3) returns 1 or 2, so each fallback link is picked about half of the
                // time; for example, 2 selects the first address.
                int nd = random.Next(1, 3);
                linkUrl = nd > 1 ? "https://mall.example/index.html" : "https://shop.example";
            }

            if (picture == null)
            {
                // The cached local photo is used only when the ad service supplied no picture.
                if (File.Exists(FilePath.PhotoPath))
                {
                    picture = FilePath.PhotoPath;
                }
            }

            // With no picture the countdown never starts, so only the skip button moves on from
            // this window.
            if (picture != null)
            {
                //定义图片变量
                this.bitmapImage.BeginInit();
                this.bitmapImage.UriSource = new Uri(picture);
                this.bitmapImage.EndInit();
                image1.Source = this.bitmapImage;
                Console.WriteLine(picture);
                //播放本次广告片段
                mediaElement.Source = new Uri(picture, UriKind.Absolute);
                mediaElement.Play();
                //启动跳转倒计时
                StartCloseTimer();
            }
        }
    }
}
