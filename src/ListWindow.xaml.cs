/*
 * Lists the .txt files in the FilePath.TextPath folder and lets the user open, delete or browse
 * them. Window_Loaded fills fileList, which becomes the DataContext the list binds to, and
 * Delete_Click removes both the file on disk and its row. Opening a file, by double-click or by
 * passing a name to the constructor, creates a TextWindow with this window as its back target and
 * hides this one, so that TextWindow's Back can show it again. Back returns to the hidden
 * MainWindow, while Close ends the whole process.
 */
using DRABEVIK.Param;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DRABEVIK
{
    /// <summary>
    /// ListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ListWindow : Window
    {
        /// <summary>
        /// Rows shown in the list. Only Window_Loaded fills it and Delete_Click shrinks it, so
        /// files added on disk while the window is open do not appear.
        /// </summary>
        public ObservableCollection<FileList> fileList = new ObservableCollection<FileList>();
        /// <summary>
        /// The main window the program already holds (hidden while this list shows); Back shows it
        /// again.
        /// </summary>
        MainWindow backWindow = Application.Current.Windows.OfType<MainWindow>().First();
        /// <summary>
        /// Name of a file to open as soon as the window loads; an empty string means just show the
        /// list.
        /// </summary>
        string openFileName = "";
        public ListWindow()
        {
            InitializeComponent();

            Tool.LanguageService.RegisterWindow(this);

        }

        /// <summary>
        /// Stores the name for Window_Loaded, which opens it in a TextWindow right after the list
        /// is built.
        /// </summary>
        public ListWindow(string filename)
        {
            InitializeComponent();
            this.openFileName = filename;
        }

        /// <summary>
        /// 加载后读取配置文件数据 
        ///  Date 2020-05-14
        ///  Ver 0.0.1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //判断文件目录是否存在     
            if (!Directory.Exists(FilePath.TextPath))
            {
                Directory.CreateDirectory(FilePath.TextPath);

            }

            // Only the top level of the folder is read, so files in subfolders are not listed.
            string[] files = System.IO.Directory.GetFiles(FilePath.TextPath);
            if (files.Length != 0)
            {

                for (int i = 0; i < files.Length; i++)
                {
                    FileList item = new FileList();
                    // The name is the text after the last backslash: for "...\text\a.txt", n is
                    // that backslash's index plus one and the name becomes "a.txt".
                    int n = files[i].LastIndexOf("\\") + 1;
                    item.FileName = files[i].Substring(n, files[i].Length - n);
                    FileInfo fi = new FileInfo(files[i]);
                    // dateStr keeps only the day of the last write, while RecordTime adds the
                    // time.
                    item.dateStr = fi.LastWriteTime.ToString("yyyy-MM-dd");
                    item.RecordTime = fi.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                    // The match ignores case, so "A.TXT" is listed too; other files get a FileList
                    // built but it is dropped here.
                    if (files[i].EndsWith(".txt", StringComparison.CurrentCultureIgnoreCase))
                    {
                        fileList.Add(item);
                    }

                }
                // When the folder is empty the DataContext stays unset.
                this.DataContext = fileList;
            }
            // Opening this way hides the list before it is used; TextWindow's Back makes it
            // visible again.
            if(openFileName!="")
            {
                TextWindow text = new TextWindow(this, openFileName)
                {
                    Title = openFileName
                };
                text.Show();
                this.Visibility = Visibility.Hidden;
            }
            
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the FileList of its row, which names the file to
            // delete.
            Button btn = sender as Button;
            System.Console.WriteLine("11 {0} 00", (double?)null);

            FileList item = btn.DataContext as FileList;
            string path = FilePath.TextPath + "\\" + item.FileName;

            // ServiceNotification shows the box on the active desktop even though no owner window
            // is given.
            MessageBoxResult result = MessageBox.Show(DRABEVIK.Param.ResourseUtils.FindResourceKey("ConfirmDelete"), DRABEVIK.Param.ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.None, MessageBoxOptions.ServiceNotification);

            if (result == MessageBoxResult.Yes)
            {
                // A file already gone from disk is skipped, yet its row is still removed below.
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }

                fileList.Remove(item);
                ListView.Items.Refresh();
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            //判断文件目录是否存在     
            if (!Directory.Exists(FilePath.TextPath))
            {
                Directory.CreateDirectory(FilePath.TextPath);

            }

            // Passing a folder path to Process.Start lets the shell open it; the folder is created
            // first so the path exists.
            System.Diagnostics.Process.Start(FilePath.TextPath);
        }

        /// <summary>
        /// 返回主界面
        /// data:2020-5-25
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            backWindow.Show();
            this.Close();
        }
        //关闭窗口
        private void Close_Click(object sender, RoutedEventArgs e)
        {

            // Ends the whole process with the current exit code, not only this window.
            System.Environment.Exit(System.Environment.ExitCode);
        }

        //最小化窗口
        private void PartMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        //窗体移动
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove may only run while the left button is down, so other buttons are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// 双击查看
        /// Date 2020-06-05
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewTask_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // SelectedItem is null when nothing is selected, for example after a double-click on
            // empty space, and then nothing opens.
            FileList item = ListView.SelectedItem as FileList;
            if (item != null)
            {
                Console.WriteLine("FileName = {0}", item.FileName);
                if (item != null)
                {


                    // The file name is bare; TextWindow joins it to FilePath.TextPath itself.
                    TextWindow text = new TextWindow(this, item.FileName)
                    {
                        Title = item.FileName
                    };
                    text.Show();
                    this.Visibility = Visibility.Hidden;
                }



            }
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            // Unlike MenuItem_Click, this does not create the folder before opening it.
            System.Diagnostics.Process.Start("explorer.exe", FilePath.TextPath);
        }
    }
}
