/*
 * Shows one text file from FilePath.TextPath in a RichTextBox and saves edits back to it.
 * ListWindow creates it with itself as backWindow and a bare file name; the constructor joins that
 * name to the folder and loads the text, and SaveBtn_Click rewrites the same textpath. Names
 * containing "CN" are read and written with an explicit UTF-8 encoding, and other names with the
 * framework defaults. Back makes the hidden ListWindow visible again, while Close ends the
 * process.
 */
using DRABEVIK.Param;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;
using DRABEVIK.Tool;

namespace DRABEVIK
{
    /// <summary>
    /// TextWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TextWindow : Window
    {
        /// <summary>
        /// The list window that hid itself to open this one.
        /// </summary>
        ListWindow backWindow;
        string filename = string.Empty;
        string textpath = string.Empty;
        public TextWindow(ListWindow backWindow, string path)
        {
            InitializeComponent();
            this.backWindow = backWindow;
            FileName.Content = path;

            filename = path;
            // path is a bare file name, so "a.txt" becomes TextPath followed by "\a.txt".
            textpath = FilePath.TextPath + "\\" + path;
            string text = string.Empty;
            // "CN" is matched case-sensitively anywhere in the name.
            if (path.Contains("CN"))
            {
                using (StreamReader reader = new StreamReader(textpath, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
            }
            else
            {
                // ReadAllText detects the encoding from a byte order mark and reads UTF-8
                // otherwise.
                text = System.IO.File.ReadAllText(textpath);
            }
            richTextBox.Document = new FlowDocument(new Paragraph(new Run(text)));

            // The whole file becomes a single Run in a single Paragraph, which replaces the
            // document set just above.
            FlowDocument doc = new FlowDocument();
            Paragraph para = new Paragraph();
            Run run = new Run(text);
            para.Inlines.Add(run);
            doc.Blocks.Add(para);
            richTextBox.Document = doc;
        }


        /// <summary>
        /// 保存文本
        /// data:2020-5-25
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {


            // If the file has been removed since it was opened, nothing is saved and no message
            // appears.
            if (System.IO.File.Exists(textpath))
            {
                // Save RichTextBox content to a file
                TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                // Trim object
                string content = textRange.Text.Trim();

                // An editor that is empty after trimming returns here and leaves the file as it
                // was; only text that will be written replaces it.
                if (string.IsNullOrEmpty(content))
                {
                    return;

                }
                // The old file is deleted first, so the StreamWriter below starts from an empty
                // file even though it is opened for appending.
                System.IO.File.Delete(textpath);

                // Four spaces go in front of the trimmed text, so "abc" is written as "    abc"
                // plus a newline; on the next open and save those spaces are trimmed and added
                // again, so the indent does not grow.
                content = "    " + content;

                string myText = string.Empty;
                using (MemoryStream mem = new MemoryStream())
                {
                    textRange.Save(mem, DataFormats.Text);
                    mem.Seek(0, SeekOrigin.Begin);
                    StreamReader st = new StreamReader(mem);
                    myText = st.ReadToEnd();
                }

                if (filename.Contains("CN"))
                {
                    // Encoding.UTF8 writes a byte order mark at the start of the file.
                    using (StreamWriter outputFile = new StreamWriter(textpath, true, Encoding.UTF8))
                    {
                        outputFile.WriteLine(content);
                        outputFile.Close();
                    }
                }
                else
                {
                    // Without an encoding argument, StreamWriter writes UTF-8 with no byte order
                    // mark.
                    using (StreamWriter outputFile = new StreamWriter(textpath))
                    {
                        outputFile.WriteLine(content);

                        outputFile.Close();
                    }
                }

                MessageBox.Show(ResourseUtils.FindResourceKey("Savesuccessfully"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);

            }

        }


        /// <summary>
        /// 关闭窗口
        /// Date:2020-5-25
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process, including the hidden list and main windows.
            System.Environment.Exit(System.Environment.ExitCode);
        }

        /// <summary>
        /// 最小化窗口
        /// Date:2020-5-25
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PartMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 窗口移动
        /// Date:2020-5-25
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
        /// 返回上个界面
        /// data:2020-5-25
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            // Undoes the Hidden that ListWindow set when it opened this window; the list itself is
            // not reloaded.
            backWindow.Visibility = Visibility.Visible;
            this.Close();

        }
    }
}
