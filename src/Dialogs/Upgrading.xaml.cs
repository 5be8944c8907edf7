/*
 * Shows an upgrade-in-progress label with animated dots until the device manager reports success
 * or failure, or the device reports an invalid file, then closes and shows the matching message
 * box. The dialog subscribes to three static events when it is built and unsubscribes when it
 * closes, so a closed dialog is neither kept alive nor reached by later events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Tiger.bas.Core;
using System.Windows.Forms;
using Tiger.bas.Manager;
using VelteTor.LanguageString;

namespace VelteTor.Dialogs
{
    public partial class Upgrading : winbase
    {
        private readonly Timer _disTimer;
        private int _mDisCount;
        public Upgrading()
        {
            InitializeComponent();
            RegistEvent();
            label1.Content = LanguageString.Language.StrUpgrading[LanguageString.Language.Code] + " ";
            // A Windows Forms timer ticks on the thread that created it, so the tick handler can
            // update the label directly.
            _disTimer = new Timer { Interval = 200 };
            _disTimer.Enabled = true;
            _disTimer.Tick += _disTimer_Tick;
            _disTimer.Start();
            Closed += Upgrading_Closed;
        }

        private void Upgrading_Closed(object sender, EventArgs e)
        {
            _disTimer.Enabled = false;
            _disTimer.Stop();
            _disTimer.Dispose();
            // A static event holds a reference to each subscriber, so removing these handlers lets
            // the window be collected.
            DevManager.UpdateDev -= DevManager_UpdateDev;
            DevManager.UpdateFaied -= DevManager_UpdateFaied;
            LogicDevice.UpdateFileInvalid -= File_Invalid_Handle;
        }

        private void _disTimer_Tick(object sender, EventArgs e)
        {
            _mDisCount++;
            // Ticks 1 to 5 each add one dot and the sixth resets the text, so at most five dots
            // show.
            if (_mDisCount %6== 0)
                label1.Content = LanguageString.Language.StrUpgrading[LanguageString.Language.Code] + " ";
            else
                label1.Content += "·";
        }


        private void RegistEvent()
        {
            DevManager.UpdateDev += DevManager_UpdateDev;
            DevManager.UpdateFaied += DevManager_UpdateFaied;
            LogicDevice.UpdateFileInvalid += File_Invalid_Handle;
        }

        private void DevManager_UpdateDev(object sender, Tiger.bas.Manager.NetEventArgs e)
        {
            SubDevice.MAX_KEEP_ALIVE_TIME = 5;
            // Close raises Closed, which stops the timer and removes all three handlers before the
            // message box appears.
            this.Close();
            DialogHelper.MsgBoxHelper(LanguageString.Language.StrUpgrade[LanguageString.Language.Code],LanguageString.Language.StrUpgradeSuccess[LanguageString.Language.Code]);
        }
        private void File_Invalid_Handle(object sender, Tiger.bas.Manager.NetEventArgs e)
        {
            SubDevice.MAX_KEEP_ALIVE_TIME = 5;
            this.Close();
            DialogHelper.MsgBoxHelper(LanguageString.Language.StrUpgrade[LanguageString.Language.Code], LanguageString.Language.StrInvaildFile[LanguageString.Language.Code]);
        }
        private void DevManager_UpdateFaied(object sender, Tiger.bas.Manager.NetEventArgs e)
        {
            SubDevice.MAX_KEEP_ALIVE_TIME = 5;
            this.Close();
            DialogHelper.MsgBoxHelper(LanguageString.Language.StrUpgrade[LanguageString.Language.Code],LanguageString.Language.StrUpgradeFail[LanguageString.Language.Code]);
        }
    }
}
