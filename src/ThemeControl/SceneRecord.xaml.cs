using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VelteTor.ThemeControl
{
    /// <summary>
    /// One row of the scene page: the scene's id, its name and a mark when it is the default.
    /// </summary>
    public partial class SceneRecord : UserControl
    {
        public event EventHandler SelectedChanged;
        bool isSelected = false;

        public SceneRecord(string id, string sceneName, bool isDefault)
        {
            InitializeComponent();
            ID = id;
            SceneName = sceneName;
            IsDefault = isDefault;
            lbl_id.Content = id;
            lbl_default.Content = isDefault ? "√" : "";
            PreviewMouseLeftButtonDown += Scene_PreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// A click only reports the selection; the owner sets IsSelected.
        /// </summary>
        private void Scene_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SelectedChanged?.Invoke(this, null);
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                Background = isSelected ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#04dee9")) : Brushes.Transparent;
            }
        }

        public string ID { get; private set; }

        public string SceneName
        {
            get { return (string)lbl_name.Content; }
            set { lbl_name.Content = value; }
        }

        public bool IsDefault { get; private set; }
    }
}
