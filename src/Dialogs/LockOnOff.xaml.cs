/*
 * Modal dialog that either sets a new password or checks the current one, depending on the lock
 * flag passed to the constructor. With isLocked true, Apply accepts whatever was typed. With
 * isLocked false, Apply succeeds only when the typed text equals the password passed in; otherwise
 * an error label stays visible until the text changes. On success CurrPwd holds the typed password
 * and DialogResult is true, so the caller reads CurrPwd after the dialog returns.
 */
using System.Windows;
using System.Windows.Controls;
using VelteTor.LanguageString;

namespace VelteTor.Dialogs
{
    public partial class LockOnOff : winbase
    {
        #region varialbe
        /// <summary>
        /// Chooses the mode for both the captions and the Apply check; it is fixed at construction.
        /// </summary>
        bool _isLocked = false;
        /// <summary>
        /// Holds the expected password on entry and the accepted one after a successful Apply.
        /// </summary>
        public string CurrPwd;
        #endregion

        #region init
        public LockOnOff(bool isLocked, string pwd)
        {
            InitializeComponent();
            _isLocked = isLocked;
            CurrPwd = pwd;
            btnClose.Click += new RoutedEventHandler(BtnClose_Click);
            btn_apply.Click += new RoutedEventHandler(Btn_apply_Click);
            // Cancel and the title-bar close share one handler, so both end with DialogResult
            // false.
            btn_cancel.Click += new RoutedEventHandler(BtnClose_Click);
            txt_pwd.PasswordChanged += new RoutedEventHandler(Txt_pwd_PasswordChanged);

            // The error label starts hidden and is shown only by a failed comparison in
            // Btn_apply_Click.
            lbl_pwd_wrong.Visibility = Visibility.Hidden;
            lbl_pwd_wrong.Content = LanguageString.Language.StrPwdError[LanguageString.Language.Code];
            btn_cancel.Content = LanguageString.Language.StrCancel[LanguageString.Language.Code];
            if (isLocked)
            {
                btn_apply.Content = LanguageString.Language.StrApply[LanguageString.Language.Code];
                lbl_pwd.Content = LanguageString.Language.StrSetPwd[LanguageString.Language.Code];
                lbl_tip.Content = LanguageString.Language.StrSetPwd[LanguageString.Language.Code];
            }
            else
            {
                btn_apply.Content = LanguageString.Language.StrUnlocked[LanguageString.Language.Code];
                lbl_pwd.Content = LanguageString.Language.StrPwd2[LanguageString.Language.Code];
                lbl_tip.Content = LanguageString.Language.StrID[LanguageString.Language.Code];
            }
        }
        #endregion

        #region events
        private void Txt_pwd_PasswordChanged(object sender, RoutedEventArgs e)
        {
            lbl_pwd_wrong.Visibility = Visibility.Hidden;
        }
        private void Btn_apply_Click(object sender, RoutedEventArgs e)
        {
            if (!this._isLocked)
            {
                // The comparison is exact and case-sensitive; an empty box matches only an empty
                // stored password.
                if (CurrPwd != txt_pwd.Password.ToString())
                {
                    lbl_pwd_wrong.Visibility = Visibility.Visible;
                    return;
                }
            }
            // Reached in set mode or after a match, so the stored value is replaced only on
            // success.
            CurrPwd = txt_pwd.Password.ToString();
            DialogResult = true;
        }
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion
    }
}
