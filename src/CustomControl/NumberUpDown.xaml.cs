/*
 * Reports presses and releases on the btn_up and btn_down buttons of the XAML part. Each handler
 * sets IsPressed and IsUp, then raises MousePressedChanged with null event args, and subscribers
 * read the two fields to learn which button changed and whether it is held. No number is changed
 * here. Preview events run before the buttons' own click handling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelteTor.CustomControl
{
    /// <summary>
    /// NumberUpDown.xaml 的交互逻辑
    /// </summary>
    public partial class NumberUpDown : UserControl
    {
        public NumberUpDown()
        {
            InitializeComponent();

            this.btn_down.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_down_PreviewMouseLeftButtonDown);
            this.btn_down.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Btn_Down_PreviewMouseLeftButtonUp);

            btn_up.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_Up_PreviewMouseLeftButtonDown);
            btn_up.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Btn_Up_PreviewMouseLeftButtonUp);
        }

        /// <summary>
        /// Each handler sets both fields before raising the event, so a subscriber always reads a
        /// matching pair.
        /// </summary>
        void Btn_Up_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsPressed = false;
            IsUp = true;
            if (this.MousePressedChanged != null)
                this.MousePressedChanged(this, null);
        }

        void Btn_Up_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsPressed = true;
            IsUp = true;
            if (this.MousePressedChanged != null)
                this.MousePressedChanged(this, null);
        }

        void Btn_Down_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsPressed = false;
            IsUp = false;
            if (this.MousePressedChanged != null)
                this.MousePressedChanged(this, null);
        }

        void Btn_down_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsPressed = true;
            IsUp = false;
            if (this.MousePressedChanged != null)
                this.MousePressedChanged(this, null);
        }

        /// <summary>
        /// IsUp keeps naming the last button touched after release, so IsPressed false with IsUp
        /// true means btn_up was released.
        /// </summary>
        public bool IsPressed = false;
        public bool IsUp = false;
        public event EventHandler MousePressedChanged;
    }
}
