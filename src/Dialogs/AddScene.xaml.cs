/*
 * Shows a dialog for adding or renaming a scene. The constructor fills in the name, tip and id,
 * and hides the modify panel when adding. The OK, close and cancel buttons share one handler,
 * which records the outcome and the trimmed name and then closes the dialog.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace VelteTor.Dialogs
{
  
   

    public partial class AddScene : winbase
    {
        public bool IsAddScene = true;
        /// <summary>
        /// Hides the inherited Result, so callers must read it through an AddScene reference.
        /// </summary>
        public new bool Result = false;

        public string NewSceneName = String.Empty;
        public string OldSceneName = String.Empty;

        public  AddScene(string tip,string sceneName,string id,bool isAddScene )
        {
            InitializeComponent();
          
            IsAddScene = isAddScene;
            txt_scene.Text = sceneName;
            OldSceneName = sceneName;
            lbl_tip.Content = tip;
            lbl_id.Content = id;

            pnl_modify.Visibility = isAddScene ? Visibility.Collapsed : Visibility.Visible;

            ChangedLanguage();

            btn_ok.Click += Btn_Click;
            btn_close.Click += Btn_Click;
            btn_cancel.Click += Btn_Click;
          
        }

        
        private void Btn_Click(object sender, RoutedEventArgs e)
        {

            var btn = (System.Windows.Controls.Button)sender;
            // True only for OK; close and cancel both leave false.
            Result = btn.Equals(btn_ok);
            // Set even on cancel, so callers should check Result before using it.
            NewSceneName = txt_scene.Text.Trim().ToString();


            this.Close();
           
        }

        public void ChangedLanguage()
        {

            // Both button captions are looked up by the current language code.
            btn_ok.Content = LanguageString.Language.StrOK[LanguageString.Language.Code];
            btn_cancel.Content = LanguageString.Language.StrCancel[LanguageString.Language.Code];
            
        }


    }
}
