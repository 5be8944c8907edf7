/*
 * Holds seven quick-select CheckedButtons, listed in quickBtns for the owner, and two arrow
 * buttons that share one handler. Clicking an arrow raises ChnnPotionChanged with a bool as the
 * sender: true for the left button and false for the right, with null event args.
 */
using System;
using System.Collections.Generic;

namespace VelteTor.ThemeControl
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using Tiger.bas.DspParams;
    using VelteTor.LanguageString;
    using CustomControl;

    /// <summary>
    /// OutputQuickBtns.xaml 的交互逻辑
    /// </summary>
    public partial class OutputQuickBtns
    {
        public event EventHandler ChnnPotionChanged;
        public List<CustomControl.CheckedButton> quickBtns;

        public OutputQuickBtns()
        {
            this.InitializeComponent();
            // The list order is fixed, so quickBtns[0] is chk1 and quickBtns[6] is chk7.
            this.quickBtns = new List<CustomControl.CheckedButton> { this.chk1, this.chk2, this.chk3, this.chk4, this.chk5, this.chk6, this.chk7 };
            this.initEventHandle();
        }

        private void initEventHandle()
        {
            this.btn_left.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.Btn_left_PreviewMouseLeftButtonDown);
            this.btn_right.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.Btn_left_PreviewMouseLeftButtonDown);
        }

        private void Btn_left_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var _btn = (System.Windows.Controls.Button)sender;
            // Any button other than btn_left counts as the right arrow.
            var _ison = _btn.Equals(this.btn_left);
            if (this.ChnnPotionChanged != null)
            {
                this.ChnnPotionChanged(_ison, null);
            }
        }

        public void ShowOrHideLeftRight(bool isVis)
        {
            // The parameter works in reverse: true hides the arrows and false shows them. Hidden
            // still reserves their space.
            this.pnl_btns.Visibility = !isVis ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
