using System;
using System.Windows;
using System.Windows.Input;
using Tiger.bas.Manager;
using VelteTor.Configuration;
using VelteTor.Core;

namespace VelteTor
{
    /// <summary>
    /// The main window: it starts the device link and hosts the program's views and dialogs.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>A control under the pointer takes the arrow keys (TurnKnob sets it).</summary>
        public static bool IsCtrlGetCapture { get; set; }

        /// <summary>Levels are shown in dBu rather than dBFS (SysConfig.LeveldBu "1").</summary>
        public static bool IsAlldBuFormat { get; set; }

        /// <summary>Raised on the Left and Down arrow keys.</summary>
        public static event EventHandler KeyLeftDownEvent;

        /// <summary>Raised on the Right and Up arrow keys.</summary>
        public static event EventHandler KeyRightUpEvent;

        public MainWindow()
        {
            IsAlldBuFormat = DeviceConfig.SysConfig.LeveldBu == "1";
            LanguageString.Language.Code = Math.Max(0, Array.IndexOf(LanguageString.Language.Cultures, DeviceConfig.SysConfig.Language));
            InitializeComponent();
            PreviewKeyDown += MainWindow_PreviewKeyDown;
            Devmanager2.Start(Dispatcher);
        }

        protected override void OnClosed(EventArgs e)
        {
            Devmanager2._threadEnd = true;
            DevManager.Instance.Stop();
            base.OnClosed(e);
        }

        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Down)
                KeyLeftDownEvent?.Invoke(this, EventArgs.Empty);
            else if (e.Key == Key.Right || e.Key == Key.Up)
                KeyRightUpEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
