/*
 * Draws a column of dB labels, one per entry in MarkValues, each at the height GetY gives for its
 * value. The first and last entries set MinDb and MaxDb, so the array is expected to run low to
 * high; the default covers -72 to 12.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VelteTor.Diagram
{
    public class MarkDiagram : BaseDiagram
    {
        #region 成员变量
        private int[] _MarkValues = new int[] { -72, 12 };
        #endregion
        #region -=绘图=-
        public int[] MarkValues
        {
            get { return _MarkValues; }
            set
            {
                // The comparison is by reference, so changing the existing array in place does not
                // trigger a redraw.
                if (_MarkValues != value)
                {
                    _MarkValues = value;
                    this.InvalidateVisual();
                }
            }
        }
        protected override void OnRender(DrawingContext g)
        {
            MaxDb = MarkValues.Last();
            MinDb = MarkValues.First();
            // Top and bottom margins of half a text height keep the labels at both ends fully
            // inside the control.
            BgMargin = new System.Windows.Forms.Padding(0, (int)MeasureTextHeight() / 2, 0, (int)MeasureTextHeight() / 2);

            for (int i = 0; i < MarkValues.Length; i++)             //画文本框
            {
                float y = GetY(MarkValues[i]);
                string text = MarkValues[i].ToString();
                double Width = MeasureTextWidth(text);

                // Each label ends 2 units left of BgMargin.Left and is centred vertically on its
                // value's y position.
                g.DrawText(DrawText(text), new System.Windows.Point(BgMargin.Left - Width - 2, y - MeasureTextHeight() / 2));  // brush 填充文本
            }
        }
        #endregion
    }
}
