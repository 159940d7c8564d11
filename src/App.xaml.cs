/*
 * Runs before any window opens. It installs a handler that shows unhandled UI-thread exceptions in
 * a message box, and it relaunches the program elevated and exits when administrator rights are
 * missing. It then takes a named mutex; if the mutex already exists, it looks for the other copy
 * by process name, restores and focuses that copy's main window, and exits.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Windows;

namespace DRABEVIK
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        //创建互斥体
        static Mutex mutex;
        //调用SetForegroundWindow方法切换通过进程ID获取的窗口到前台,只对正在运行的窗口有效.
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        //调用ShowWindowAsync方法切换通过指定进程ID获取的窗口的显示状态.
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        //表示显示指定窗口状态,如果窗口最小化或最大化,则系统将窗口恢复到原来的尺寸和位置.
        private const int SW_SHOW = 1;
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            //检查权限
            this.CheckAdministrator();
            //设置启动窗口
            this.StartupUri = new Uri("ADWindow.xaml", UriKind.RelativeOrAbsolute);
            //指示调用线程是否已创建了互斥体的初始所属权，并返回一个布尔值。createdNew存储调用线程是否已创建了互斥体的初始所属权
            bool createdNew;
            //使用 Win32 构造一个布尔值 true 的同步事件（如果调用线程已接收到初始所属权），否则构造为 false。
            App.mutex = new Mutex(true, "QUAVEBEX-STT", out createdNew);
            //createNew不返回true，表示程序已经在运行
            if (!createdNew)
            {
                //获取程序进程
                Process process = GetExistProcess();
                // When no matching process is found, startup goes on and this copy keeps running
                // even though the mutex already existed.
                if (process != null)
                {
                    //显示窗体
                    this.ShowMainWindow(process);
                    //关闭当前进程
                    Environment.Exit(0);
                }
            }
        }
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the application running after the message box
            // shows the message and stack trace.
            e.Handled = true;
            MessageBox.Show("消息:" + e.Exception.Message + "\r\n" + e.Exception.StackTrace);
        }
        //切换环境 需要调用两个win32 API
        private void ShowMainWindow(Process process)
        {
            //获取与进程匹配的句柄
            IntPtr handle = process.MainWindowHandle;
            //IntPtrZero表示没有值
            if (handle != IntPtr.Zero)
            {
                //传 SW_SHOW 使程序不是最小化
                ShowWindowAsync(handle, App.SW_SHOW);
                //将该窗口提至最前
                SetForegroundWindow(handle);
            }
        }
        //获取程序进程
        private static Process GetExistProcess()
        {
            //获取当前进程
            Process currentProcess = Process.GetCurrentProcess();
            //在进程数组中搜索具有指定名称的所有进程
            foreach (Process process in Process.GetProcessesByName(currentProcess.ProcessName))
            {
                //进程ID不同
                if (process.Id != currentProcess.Id && Assembly.GetExecutingAssembly().Location == process.MainModule.FileName)
                {
                    //返回 和当前进程匹配的进程
                    return process;
                }
            }
            // Null when no other process with this name meets the test above.
            return null;
        }


        /// <summary>
        /// Checks the current Windows identity for the built-in Administrators role.
        /// </summary>
        private void CheckAdministrator()
        {

            //检测Windows窗口客户端是否具有计算机的管理员权限。

            WindowsIdentity id = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(id);
            bool result = principal.IsInRole(WindowsBuiltInRole.Administrator);
            if (!result)
            {
                // Starts the same assembly file again through the shell with the "runas" verb,
                // which asks Windows for elevation.
                ProcessStartInfo info = new ProcessStartInfo(Assembly.GetExecutingAssembly().CodeBase);
                info.UseShellExecute = true;
                info.Verb = "runas";
                try
                {
                    // Declining the elevation prompt makes Process.Start throw; that exception is
                    // ignored.
                    Process.Start(info);
                }
                catch (Exception)
                {
                    // 取消UAC权限弹出框
                }
                // This copy always exits here, whether or not the elevated copy started.
                System.Environment.Exit(0);

            }

        }
    }
}
