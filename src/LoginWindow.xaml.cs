/*
 * Handles entering a serial number and binding it to this machine through the license server. On
 * submit, findVersion checks the serial first, and only a Code of "0" leads to BindVersion, which
 * sends the serial together with the full device id. The main window opens only if both calls
 * return "0"; otherwise the server's Msg is shown and the user can try again. Both requests block
 * the UI thread until the server answers.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DRABEVIK.Param;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DRABEVIK
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        private void submit_Click(object sender, RoutedEventArgs e)
        {
            string ser = servis.Text;
            // Only an empty box is rejected; whitespace is sent to the server as it is.
            if (ser == "")
            {
                MessageBox.Show("请输入序列号");
            }
            else
            {
                string result = findVersion(ser);
                JObject jsonresult = JObject.Parse(result);
                // Each step reads Code from its own reply, and a failure at either step stops the
                // flow and shows that reply's Msg.
                if (jsonresult["Code"].ToString() == "0")
                {
                    string bederesult = BindVersion(ser);
                    JObject beestresult = JObject.Parse(bederesult);
                    if (beestresult["Code"].ToString() == "0")
                    {
                        // A new MainWindow is created here, separate from any other instance
                        // created elsewhere.
                        MainWindow mainWindow = new MainWindow();
                        this.Hide();
                        mainWindow.Show();
                        this.Close();
                    }
                    else
                    {
                        MessageBox.Show(beestresult["Msg"].ToString());
                    }
                }
                else
                {
                    MessageBox.Show(jsonresult["Msg"].ToString());
                }
            }
        }
        /// <summary>
        /// 点击退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process, not just this window, so closing the login leaves nothing
            // running.
            System.Environment.Exit(System.Environment.ExitCode);
        }

        /// <summary>
        /// 查询版本
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        private string findVersion(string serial)
        {
            // Posts the serial and version type to the QueryVersion action and returns the raw
            // reply text, which submit_Click parses as JSON.
            string result = "";
            //访问接口
            HttpWebRequest veniheq = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.LicenseServer + "/RecrodHandler.ashx?action=QueryVersion");
            veniheq.Method = "Post";
            veniheq.ContentType = "application/x-www-form-urlencoded";
            string veniuty = "&serial=" + serial + "&version=" + HelpUid.VersionType;

            // ContentLength must equal the number of encoded bytes, which can differ from the
            // string length for non-ASCII serials under the default code page.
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


        /// <summary>
        /// 绑定版本
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        private string BindVersion(string serial)
        {
            // Unlike the ADWindow calls, this sends the full HelpUid.UUID value, with nothing
            // trimmed, as the device field.
            string result = "";
            //根据主板序列号/Mac地址
            string veni = HelpUid.UUID();

            //访问接口
            HttpWebRequest veniheq = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.LicenseServer + "/RecrodHandler.ashx?action=Bind");
            veniheq.Method = "Post";
            veniheq.ContentType = "application/x-www-form-urlencoded";
            // The type is always pc; the serial and device values are added without URL encoding.
            string veniuty = "&serial=" + serial + "&version=" + HelpUid.VersionType + "&device=" + veni + "&type=pc";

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
    }
}
