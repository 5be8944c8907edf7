/*
 * Asks for a recording file name, prefilled with the current date and time, and stores it as text
 * and as UTF-8 bytes when the user confirms. TextChanged keeps characters that are not allowed in
 * file names out of the box by rolling back to the last accepted text in _param1. Enter or OK
 * accepts the dialog, and Cancel or Close rejects it.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using VelteTor.LanguageString;

namespace VelteTor.Dialogs
{
    public partial class UsbRecForm : winbase
    {
        /// <summary>
        /// Filled by Btn_apply_Click; bytes past the end of the name keep their earlier contents.
        /// </summary>
        public byte[] RecName = new byte[1000];   //usb录制文件名
        public string DisRecFilename;
        public string RecFilename;   //网络录制文件名
        private string _param1;
        /// <summary>
        /// Matches any of \ / : * ? " &lt; &gt; | or a tab.
        /// </summary>
        private readonly string _pattern = "[\\\\/:\\*\\?\"<>\\|\\t]";
        public UsbRecForm()
        {
            InitializeComponent();
            btnClose.Click += new RoutedEventHandler(BtnClose_Click);
            btn_apply.Click += Btn_apply_Click;
            btn_cancel.Click += BtnClose_Click;
            textBox1.TextChanged += TextBox1_TextChanged;
            Activated += UsbRecForm_Activated;
            textBox1.PreviewKeyDown += TextBox1_PreviewKeyDown;
            btn_cancel.Content = LanguageString.Language.StrCancel[LanguageString.Language.Code];
            btn_apply.Content = LanguageString.Language.StrOK[LanguageString.Language.Code];
            lbl_pwd.Content = LanguageString.Language.StrFileName[LanguageString.Language.Code];
            lbl_tip.Content = LanguageString.Language.StrTip[LanguageString.Language.Code];
            textBox1.Text = $"{DateTime.Now:yyyyMMdd_HHmmss}";
        }

        private void TextBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Btn_apply_Click(null,null);
            }
            
        }
        private void UsbRecForm_Activated(object sender, EventArgs e)
        {
            // SelectAll overrides the caret position, so the whole default name is selected and
            // typing replaces it.
            textBox1.SelectionStart = 1;
            textBox1.SelectAll();
            textBox1.Focus();
        }
        private void TextBox1_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Whitespace-only input is emptied; that assignment raises TextChanged again, which
            // arrives here with empty text and stops.
            if (textBox1.Text.Trim() == "")
            {
                textBox1.Text = "";
                _param1 = "";
                return;
            }
            // Text that starts with '-' is accepted without the character check.
            if (textBox1.Text.ElementAt(0) == '-')
            {
                _param1 = textBox1.Text;
                return;
            }
            Match vIsSpecial = Regex.Match(textBox1.Text, _pattern);
            if (vIsSpecial.Success)
            {
                // Rejected input restores the last accepted text and moves the caret to its end.
                textBox1.Text = _param1;
                textBox1.SelectionStart = textBox1.Text.Length;
            }
            else
                _param1 = textBox1.Text;
        }
        private void Btn_apply_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(textBox1.Text))
            {
                return;
            }
            var vArray = Encoding.UTF8.GetBytes(textBox1.Text.Trim());
            // A name longer than 1000 UTF-8 bytes makes Array.Copy throw; a character that needs 3
            // bytes in UTF-8 allows about 333 of them.
            Array.Copy(vArray, RecName, vArray.Length);

            DisRecFilename = textBox1.Text.Trim();
            RecFilename = textBox1.Text.Trim();
            DialogResult = true;
        }
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
