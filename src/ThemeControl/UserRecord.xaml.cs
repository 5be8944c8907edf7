/*
 * One row of a user list, showing an ID, a role label and a user name while keeping the password
 * and type passed in. A left mouse press raises SelectedChanged, but the row never sets IsSelected
 * itself: the handler decides which row is highlighted, and IsDrawBottomBorder toggles the row's
 * bottom separator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VelteTor.ThemeControl
{
    /// <summary>
    /// UserRecord.xaml 的交互逻辑
    /// </summary>
    public partial class UserRecord : UserControl
    {
        /// <summary>
        /// Raised with null event args on every left press, even when the row is already selected.
        /// </summary>
        public event EventHandler SelectedChanged;
        bool isDrawBottomBorder = true;
        bool isSelected = false;
        public UserRecord(string id,string username,string pwd,int type)
        {
            InitializeComponent();
            ID = id;
            UserName = username;
            UserType =type;
            Password = pwd;
            lbl_id.Content = id;
            // A negative type leaves the role and user name labels empty, so only the ID shows.
            if (type >=0)
            {
                // Type 1 shows the admin label; any other non-negative type shows the user label.
                lbl_type.Content = type == 1 ? LanguageString.Language.StrAdmin[LanguageString.Language.Code]: LanguageString.Language.StrUser[LanguageString.Language.Code];
                lbl_user.Content = username;
            }
 
            // A Preview event, so presses on the child labels also select the row.
            PreviewMouseLeftButtonDown += User_PreviewMouseLeftButtonDown;
        }

        private void User_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SelectedChanged?.Invoke(this,null);
        }

        public bool IsDrawBottomBorder
        {
            get { return isDrawBottomBorder; }
            set {
                isDrawBottomBorder = value;
                // Only the bottom edge is drawn, one unit thick, as a separator between rows.
                bor.BorderThickness = new Thickness(0, 0, 0, value ? 1 : 0);
            }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set {
                // The background is replaced only when the value actually changes.
                if (isSelected != value)
                {
                    isSelected = value;
                    if(isSelected) Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#04dee9"));
                    else
                        Background = Brushes.Transparent;
                }
                    
            }
        }
        public string ID { get; set; }
        public string UserName { get; set; }
        public int UserType { get; set; }
        public string Password { get; set; }
    }
}
