/*
 * A CheckBox that, when BaseView.IsAdminUserType is false, marks each mouse press handled in the
 * preview stage so clicks can't toggle it. Admins get normal handling.
 */
using System.Windows;
using System.Windows.Input;
using VelteTor.View;
namespace VelteTor.CustomControl
{
     public class CheckedBoxBase : System.Windows.Controls.CheckBox
    {
         public CheckedBoxBase()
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
