/*
 * Holds the settings of one equaliser control point, main or auxiliary, and builds formatted text
 * for labels.
 */
namespace VelteTor.Diagram
{
    using System.Windows;
    using System.Windows.Media;

    public class EqCircularPointS
    {
        public int Band;                    // 频带
        public int Diameter;                // 直径
        public int Ismidnumber;             // 第几个中心点
        public Point Location;              // 点的位置
        public Color MainCtrlColor;         // 主控制点颜色
        public Color SubCtrlColor;          // 辅助控制点颜色
        public Rect MainRect;               // 主控制点外接矩形

        //设置为主控制点
        public void SetMainCtrlPoint(int tdiameter, Color tmainCtrlColor, int tband, int tismidnumber, Point tpoint)
        {
            Diameter = tdiameter;
            MainCtrlColor = tmainCtrlColor;
            Band = tband;
            Ismidnumber = tismidnumber;
            Location = tpoint;
            // MainRect starts half a diameter up-left of the point but is two diameters wide, e.g.
            // diameter 8 at (100,50) gives (96,46) sized 16 × 16; the half uses integer division.
            MainRect = new Rect(
                tpoint.X - tdiameter / 2,
                tpoint.Y - tdiameter / 2, 2 * tdiameter, 2 * tdiameter);
        }

        //设置为辅助控制点
        public void SetSubCtrlPoint(int tdiameter, Color tsubCtrlColor, int tband, int tismidnumber, Point tpoint)
        {
            // Sets the same fields as a main point except the colour, leaving MainRect and
            // MainCtrlColor as they were.
            Diameter = tdiameter;
            SubCtrlColor = tsubCtrlColor;
            Band = tband;
            Ismidnumber = tismidnumber;
            Location = tpoint;
        }

        public FormattedText SetText(string s, double _Fontsize, SolidColorBrush _ForeColor)
        {
            // The text uses a fixed en-us culture, the default font family, normal style and
            // weight, and left-to-right flow.
            FormattedText formatText = new FormattedText(
            s,
            new System.Globalization.CultureInfo("en-us"),
            FlowDirection.LeftToRight,
            new Typeface(
                new FontFamily(),
                FontStyles.Normal,
                FontWeights.Normal,
                new FontStretch()),
            _Fontsize,
            _ForeColor);
            return formatText;
        }
    }
}
