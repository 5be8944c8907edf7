using System.Windows;
using System.Windows.Controls;
using System;
namespace VelteTor.Core
{
    public static class ScrollViewerBehavior
    {

        /// <summary>
        /// 在ViewDataGridControl中表示增益的INT型变量转换
        /// </summary>
        /// <param name="Value">初始值</param>
        /// <param name="DecimalOffset">变量位数偏移量</param>
        /// <param name="ReserveNum">要保留的有效字符数</param>
        /// <returns>结果字符串</returns>
        public static string TextFormatString(double Value, int DecimalOffset, int ReserveNum)
        {
            // E.g. 1234 with offset 2 and 1 kept digit gives "12.3". 1200 with 2 kept digits gives
            // "12.00", and 1250 gives "12.50". A ReserveNum of 0 returns the bare integer.
            string preString = string.Empty;
            // Math.Round rounds halves to even by default and throws for ReserveNum outside 0..15.
            string endString = Math.Round(Value / Math.Pow(10.0, DecimalOffset), ReserveNum).ToString();
            if (endString.Contains("."))
            {
                string[] dealString = endString.Split('.');
                if (dealString[1].Length >= ReserveNum)
                { preString = dealString[0] + "." + dealString[1].Substring(0, ReserveNum); }
                else
                {
                    // Pads with zeros to exactly ReserveNum decimals.
                    preString = endString + new string('0', ReserveNum - dealString[1].Length);
                }
            }
            else
            {
                preString = endString + GetDotAndZero(ReserveNum);
            }
            return preString;
        }

        private static string GetDotAndZero(int ReserveNum)
        {
            string dotString = string.Empty;
            for (int i = 0; i < ReserveNum; i++)
            {
                dotString += "0";
            }
            if (ReserveNum > 0)
            {
                dotString = "." + dotString;
            }
            return dotString;
        }

        #region HorizontalOffset DependencyProperty

        /// <summary>
        /// A writable attached property that forwards to ScrollToHorizontalOffset, since
        /// ScrollViewer.HorizontalOffset is read-only. On other elements it has no effect. The
        /// callback runs only on a change, so setting the same value again does not scroll.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.RegisterAttached(
            "HorizontalOffset",
            typeof(double),
            typeof(ScrollViewerBehavior),
            new UIPropertyMetadata(0.0, OnHorizontalOffsetChanged));

        public static void SetHorizontalOffset(FrameworkElement target, double value)
        {
            target.SetValue(HorizontalOffsetProperty, value);
        }

        public static double GetHorizontalOffset(FrameworkElement target)
        {
            return (double)target.GetValue(HorizontalOffsetProperty);
        }

        private static void OnHorizontalOffsetChanged(
        DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = target as ScrollViewer;

            if (scrollViewer != null)
            {
                scrollViewer.ScrollToHorizontalOffset((double)e.NewValue);
            }
        }

        #endregion

        #region VerticalOffset DependencyProperty

        /// <summary>
        /// Same as the horizontal property, for the vertical offset.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty =
          DependencyProperty.RegisterAttached(
          "VerticalOffset",
          typeof(double),
          typeof(ScrollViewerBehavior),
          new UIPropertyMetadata(0.0, OnVerticalOffsetChanged));

        public static void SetVerticalOffset(FrameworkElement target, double value)
        {
            target.SetValue(VerticalOffsetProperty, value);
        }

        public static double GetVerticalOffset(FrameworkElement target)
        {
            return (double)target.GetValue(VerticalOffsetProperty);
        }

        private static void OnVerticalOffsetChanged(
        DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = target as ScrollViewer;

            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset((double)e.NewValue);
            }
        }

        #endregion
    }
}
