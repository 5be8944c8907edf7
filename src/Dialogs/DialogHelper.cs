/*
 * Opens windows and message boxes owned by, and centered over, the application's main window, with
 * no taskbar entry. ShowDialog and the message-box helpers block until closed and return a bool.
 * StringToBytes turns a string into a UTF-8 buffer of fixed length.
 */
using System;
using System.Text;
using System.Windows;

namespace VelteTor.Dialogs
{
    public class DialogHelper
    {
        public static bool ShowDialog(Window win)
        {
            App app = Application.Current as App;
            Window local = app.MainWindow as Window;
            // Clears any title the window had, so every window shown this way has an empty
            // caption.
            win.Title = string.Empty;
            win.ShowInTaskbar = false;
            win.Owner = local;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Blocks until the window closes, then returns its dialog result as a plain bool.
            return win.ShowDialog().Value;
        }
        public static void Show(Window win)
        {
            App app = Application.Current as App;
            Window local = app.MainWindow as Window;
            win.Title = string.Empty;
            win.ShowInTaskbar = false;
            win.Owner = local;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.Show();
        }
        public static bool MsgBoxHelper(string tip, string content)
        {
            App app = Application.Current as App;
            Window local = app.MainWindow as Window;
            MsgBox msgBox = new MsgBox(tip, content);
            msgBox.ShowInTaskbar = false;
            msgBox.Owner = local;
            msgBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            msgBox.ShowDialog();
            // Read only after ShowDialog returns, so it holds the value the MsgBox set while it
            // was open.
            return msgBox.Result;
        }
        public static bool ResetMsgBox()
        {
            App app = Application.Current as App;
            Window local = app.MainWindow as Window;
            // Caption and text come from the reset strings for the current language code, so
            // callers pass nothing.
            MsgBox msgBox = new MsgBox(LanguageString.Language.StrReset[LanguageString.Language.Code], LanguageString.Language.StrResetContent[LanguageString.Language.Code]);
            msgBox.Owner = local;
            msgBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            msgBox.ShowInTaskbar = false;
            msgBox.ShowDialog();
            return msgBox.Result;
        }

        /// <summary>
        /// 字符串转字节数组
        /// </summary>
        public static byte[] StringToBytes(int legth, string inString)
        {
            // A new array starts all zeros, so any bytes not covered by the string remain zero
            // padding.
            byte[] outBytes = new byte[legth];
            byte[] temp = System.Text.UTF8Encoding.UTF8.GetBytes(inString);
            // Copies at most legth bytes, for example legth 4 with "abcdef" keeps "abcd", while
            // "ab" gives two bytes followed by two zero bytes.
            Array.Copy(temp, outBytes, temp.Length > legth ? legth : temp.Length);
            return outBytes;
        }
    }
}
