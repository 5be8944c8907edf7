/*
 * A radio button that ignores mouse presses unless BaseView.IsAdminUserType is true.
 */
namespace VelteTor.CustomControl
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using VelteTor.View;

    /// <summary>
    /// 基础单选按键
    /// </summary>
    public class RadioBase : RadioButton
    {
        /// <summary>
        /// 初始化基础单选按键类的新实例
        /// </summary>
        public RadioBase()
        {
        }

        /// <summary>
        /// 按下按键重绘
        /// </summary>
        /// <param name="e">Mouse事件参数</param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (!BaseView.IsAdminUserType)
            {
                // Marking the preview press handled stops it from reaching the button, so a mouse
                // press cannot change its checked state.
                e.Handled = true;
            }
            else
            {
                base.OnPreviewMouseDown(e);
            }
        }
    }
}
