/*
 * A Button that ignores mouse presses unless BaseView.IsAdminUserType is true. For other users the
 * preview event is marked handled and base handling is skipped.
 */
using System.Windows;
using System.Windows.Input;
using VelteTor.View;


namespace VelteTor.CustomControl
{
     public class ButtonBase : System.Windows.Controls.Button
    {
         public ButtonBase()
         {
            
         }
         protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
         {
             if (!BaseView.IsAdminUserType)
             {
                 e.Handled = true;
             }
             else
                 base.OnPreviewMouseDown(e);
         }

    }
}
