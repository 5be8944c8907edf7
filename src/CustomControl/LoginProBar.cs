/*
 * Adds two properties, IsLogined and MyText, to a ProgressBar. A change to either one only
 * invalidates the visual, so anything drawn from them is redrawn.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelteTor.CustomControl
{
    public class LoginProBar : ProgressBar
    {
        #region Dependency Property

        public static readonly DependencyProperty IsLoginedProperty = DependencyProperty.Register("IsLogined", typeof(bool), typeof(LoginProBar), 
            new PropertyMetadata(false, DependencyPropertyChanged));

        public bool IsLogined
        {
            get
            {
                return (bool)GetValue(IsLoginedProperty);
            }
            set
            {
                SetValue(IsLoginedProperty, value);
            }
        }


        public static readonly DependencyProperty MyTextProperty = DependencyProperty.Register("MyText", typeof(string), typeof(LoginProBar), 
            new PropertyMetadata(string.Empty, DependencyPropertyChanged));

        public string MyText
        {
            get
            {
                return (string)GetValue(MyTextProperty);
            }
            set
            {
                SetValue(MyTextProperty, value);
            }
        }


        #endregion


        /// <summary>
        /// Both properties share this callback. The cast holds because both are registered with
        /// LoginProBar as owner.
        /// </summary>
        private static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            LoginProBar ctrl = (LoginProBar)d;
            ctrl.InvalidateVisual();
        }


    }
}
