/*
 * Edits an IPv4-style address in four boxes of up to three characters. Key presses are filtered to
 * digits, Backspace and minus, each box is trimmed and capped at 255, and every edit rebuilds Text
 * as the four parts joined by dots. Setting Text splits it on dots and refills the boxes only when
 * there are exactly four parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace VelteTor.CustomControl
{
    /// <summary>
    /// IpTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class IpTextBox : UserControl
    {
        private List<TextBox> textBoxes; 
        /// <summary>
        /// Matches what four empty boxes produce.
        /// </summary>
        String _Text = "...";
        public IpTextBox()
        {
            InitializeComponent();
            textBoxes = new List<TextBox>()
            {
                txt1,txt2,txt3,txt4
            };

            foreach (var txt in textBoxes)
            {
                txt.MaxLength = 3;
                txt.KeyDown += new KeyEventHandler(Txt_KeyDown);
                txt.TextChanged += new TextChangedEventHandler(Txt_TextChanged);
            }
         
        }

        void Txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = sender as TextBox;
            if (txt.Text.Contains(" "))
            {
                txt.Text = txt.Text.Trim().ToString();
                txt.SelectionStart = txt.MaxLength;
            }
            int number;
            // Typing "300", for example, replaces it with "255"; that assignment raises
            // TextChanged again, which rebuilds Text before this call continues.
            if(!String.IsNullOrEmpty(txt.Text.Trim().ToString()) && int.TryParse(txt.Text, out number) && number > 255)
            {
                txt.Text = "255";
                txt.SelectionStart = txt.MaxLength;
            } 
            Text = ReplaceEndChar(txt1.Text.TrimEnd().ToString())
                              + "." + ReplaceEndChar(txt2.Text.TrimEnd().ToString())
                              + "." + ReplaceEndChar(txt3.Text.TrimEnd().ToString())
                              + "." + ReplaceEndChar(txt4.Text.TrimEnd().ToString());

        }

        string ReplaceEndChar(string str)
        {
            var index = str.IndexOf('\0');
            // Cuts at the first '\0' only past position 0; a string that starts with '\0' is
            // returned unchanged.
            if (index > 0)
                str = str.Substring(0, index);
            return str;
        }

        private void Txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Every other key is marked handled, including Tab, the arrow keys and Delete.
            e.Handled = !IsBackAndNumberAndMimus(e);
        }

        /// <summary>
        /// 是否是回退和数字和减号返回true
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool IsBackAndNumberAndMimus(KeyEventArgs e)
        {
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9)
                || e.Key == Key.Back || e.Key == Key.OemMinus || e.Key == Key.Subtract)
                return true;

            return false;
        }

        public String Text
        {
            set
            {
                if(_Text != value)
                    {
                        _Text = value;
                        if (_Text.Contains("."))
                        {
                            String[] strs = _Text.Split('.');
                            // Other part counts store the string but leave the boxes as they were,
                            // for example with "10.0.0".
                            if (strs.Length == 4)
                            {
                                txt1.Text = strs[0];
                                txt2.Text = strs[1];
                                txt3.Text = strs[2];
                                txt4.Text = strs[3];
                            }
                        }
                    }
                }
            get
                {
                return _Text;
                }
            }
    }
}
