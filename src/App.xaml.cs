/*
 * Makes sure the WPF app runs with administrator rights and then logs unhandled exceptions through
 * PLogs. At startup, a non-administrator process relaunches its own executable through the shell
 * with elevation and exits, or keeps running unelevated if that relaunch fails. Three handlers
 * then catch exceptions from the UI dispatcher, the whole app domain and faulted tasks that
 * nothing observed.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using VelteTor.Core;
using VelteTor.PLog;

namespace VelteTor
{
    /// <summary>
    /// 可在 App.xaml 中定义资源使用的应用程序特定行为。
    /// </summary>
    public partial class App : Application
    {


        /// <summary>
        /// 程序启动时执行任何操作。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            //程序以管理员身份运行
            AdminRunExe();


            //程序全局事件异常处理
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            // These handlers are attached only after the elevation check, so an exception thrown
            // inside that check is not logged by them.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

        }

        /// <summary>
        /// 程序以管理员身份运行。
        /// </summary>
        private void AdminRunExe()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            //判断当前登录用户是否为管理员
            if (principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                //如果是管理员，则直接运行
                return;
            }
            else
            {
                //创建启动对象  
                ProcessStartInfo startInfo = new ProcessStartInfo();
                // The shell must be used, because the "runas" verb is ignored without it.
                startInfo.UseShellExecute = true;
                //设置启动动作,确保以管理员身份运行  
                startInfo.WorkingDirectory = Environment.CurrentDirectory;
                startInfo.FileName = Process.GetCurrentProcess().MainModule.FileName;
                // "runas" asks Windows to start the program elevated, which shows the UAC prompt.
                startInfo.Verb = "runas";
                try
                {
                    //启动  
                    Process.Start(startInfo);
                }
                catch (Exception)
                {
                    // If the user declines the prompt, Process.Start throws and this unelevated
                    // instance carries on with startup.
                    return;
                }

                //关闭当前进程
                Devmanager2._threadEnd = true;
                // Exiting here leaves only the elevated copy running.
                Environment.Exit(0);
            }
        }


        // 窗口线程内全局异常监测
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // e.Handled is never set, so the exception goes on past this handler once it has
                // been logged.
                PLogs.Error(e.Exception.StackTrace.ToString(), e.Exception.Message);
            }
            catch (Exception ex)
            {
                PLogs.Error(e.Exception.StackTrace.ToString(), e.Exception.Message);
            }


        }
        //APP（应用程序域）线程内全局异常监测
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject is typed as object, so this cast can fail, and the outer catch
                // then logs its ToString text instead.
                var ex = (Exception)e.ExceptionObject;

                try
                {
                    PLogs.Error(ex.StackTrace.ToString(), ex.Message);
                }
                catch (Exception es)
                {
                    PLogs.Error(ex.StackTrace.ToString(), ex.Message);
                }
            }
            catch
            {
                PLogs.Error("UnhandledException", e.ExceptionObject.ToString());
            }
        }
        //异步线程内全局异常监测
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                PLogs.Error("AppDomain TaskException", e.Exception.Message);
                // Marking the exception as observed stops it from going further once the faulted
                // task is finalized.
                e.SetObserved();
            }
            catch (Exception ex)
            {
                PLogs.Error("AppDomain TaskException", e.Exception.Message);
                e.SetObserved();
            }

        }





    }
}
