using System;
using System.Drawing;
using System.Windows;

namespace VelteTor.Core
{
    public class WindowUtil
    {
        /// <summary>
        /// Design DPI; layout sizes are designed for 1920 by 1080 at this DPI.
        /// </summary>
        const double DpiPercent = 96;//设计为96dp/英寸

        public static bool IsDpiChanged()
        {
            using (Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                float dpiX = g.DpiX;
                float dpiY = g.DpiY;
                // True only when both axes differ from 96; a change on one axis alone counts as
                // unchanged.
                if (dpiX != DpiPercent && dpiY != DpiPercent)
                { return true; }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// 获取屏幕宽度
        /// </summary>
        /// <returns></returns>
        public static double GetScreenWidth()
        {
            // The result is the screen's Bounds.Width converted to device-independent units.
            double screenWidth = 0.0;
            System.Windows.Forms.Screen primaryScreen = System.Windows.Forms.Screen.FromHandle(IntPtr.Zero);//屏幕
            using (Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                //每英寸像素x轴 dp
                double dpiX = g.DpiX / DpiPercent;
                screenWidth = primaryScreen.Bounds.Width / dpiX;
            }
            return screenWidth;
        }

        /// <summary>
        /// 获取屏幕高度
        /// </summary>
        /// <returns></returns>
        public static double GetScreenHeigtt()
        {
            // The result is the screen's Bounds.Height converted to device-independent units.
            double screenHeight = 0.0;
            System.Windows.Forms.Screen primaryScreen = System.Windows.Forms.Screen.FromHandle(IntPtr.Zero);//屏幕
            using (Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                //每英寸像素x轴 dp
                double dpiX = g.DpiX / DpiPercent;
                //每英寸像素y轴 dp
                double dpiY = g.DpiY / DpiPercent;
                //屏幕高度 x dp  = y dp/每英寸 * 高度
                screenHeight = primaryScreen.Bounds.Height / dpiY;
            }
            return screenHeight;
        }

        public static double GetAutoWidth(double sourcewidth)
        {
            // Scales a length designed for a 1920-wide screen, e.g. 300 on a 1280-wide screen
            // gives 200.
            if (!IsDpiChanged())
                return sourcewidth * SystemParameters.PrimaryScreenWidth / 1920;
            else
                return sourcewidth * GetScreenWidth() / 1920;
        }

        public static double GetAutoHeight(double sourcewidth)
        {
            // Same against 1080 high, e.g. 540 on a 720-high screen gives 360.
            if (!IsDpiChanged())
                return sourcewidth * SystemParameters.PrimaryScreenHeight / 1080;
            else
                return sourcewidth * GetScreenHeigtt() / 1080;
        }
    }
}
