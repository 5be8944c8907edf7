using System.Windows;
using System.Windows.Input;
using VelteTor.View;


namespace VelteTor.CustomControl
{
     public class ComboxBase : System.Windows.Controls.ComboBox
    {
         public ComboxBase()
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
