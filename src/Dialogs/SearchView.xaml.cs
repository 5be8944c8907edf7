/*
 * Shows an animated "searching" label for about five seconds, then refreshes the device manager
 * with the topology key and closes the dialog as accepted. The 100 ms System.Timers.Timer fires on
 * a pool thread, so each tick is passed to the dispatcher, which updates the label and counts
 * ticks. The fiftieth tick (50 × 100 ms) triggers the refresh and ends the dialog.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace VelteTor.Dialogs
{
    public partial class SearchView : winbase
    {
        Timer timer_Search;
        private int timeCount = 0;
        private string StrDot;
        private string dot = "·";
        public SearchView()
        {
            InitializeComponent();
            timer_Search = new Timer();
            timer_Search.Interval = 100;
            timer_Search.Enabled = true;
            timer_Search.Elapsed += new ElapsedEventHandler(Timer_Search_Elapsed);
            timer_Search.Start();
            this.Closed += (s, e) => timer_Search.Stop();
        }
        private void Timer_Search_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Stop clears Enabled, so ticks already queued when the window closed or the
                // search finished do nothing.
                if (!timer_Search.Enabled) return;
                timeCount++;
                StrDot += dot;
                // StrDot starts null and grows from one to six dots; the seventh resets it to a
                // single dot.
                if (StrDot.Length > 6) StrDot = dot;
                lbl_tip.Content = LanguageString.Language.StrSearching[LanguageString.Language.Code] + StrDot;
                if (timeCount >= 50)
                {
                    timeCount = 0;
                    StrDot = string.Empty;
                    Tiger.bas.Manager.DevManager.Refresh(Tiger.bas.Configuration.BasicConfig.ModuleInfo.TopoKey);
                    timer_Search.Enabled = false;
                    timer_Search.Stop();
                    this.DialogResult = true;
                }
            }));
        }
    }
}
