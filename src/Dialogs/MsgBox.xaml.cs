/*
 * Modal message box showing a caption and text with OK and Cancel. All three buttons share one
 * handler, which sets Result true only for OK and then closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VelteTor.LanguageString;

namespace VelteTor.Dialogs
{
    /// <summary>
    /// MsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBox : winbase
    {
        /// <summary>
        /// Stays false when the window is closed through Cancel or the title-bar button.
        /// </summary>
        public bool Result = false;

        public MsgBox(string tip, string content)
        {
            InitializeComponent();
            this.lbl_tip.Content = tip;
            this.txt_content.Text = content;

            this.btn_cancel.Click += new RoutedEventHandler(Btn_Click);
            this.btn_ok.Click += new RoutedEventHandler(Btn_Click);
            this.btnClose.Click += new RoutedEventHandler(Btn_Click);
            btn_ok.Content = LanguageString.Language.StrOK[LanguageString.Language.Code];
            btn_cancel.Content = LanguageString.Language.StrCancel[LanguageString.Language.Code];
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (sender as Button);
            Result = btn.Equals(btn_ok);
            this.Close();
        }

    }
}
