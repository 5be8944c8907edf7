/*
 * Base window for the dialogs that adds dragging by the top strip and, when the custom window
 * template is applied, resizing through eight edge rectangles. Loaded wires the rectangles to
 * ResizePressed, which takes a ResizeDirection from the rectangle's name and shows the matching
 * cursor. With the left button down, it sends a system sizing command to the window handle
 * captured in SourceInitialized. Window_MouseMove restores the arrow cursor away from the edges
 * and starts DragMove. IsCanDragMove and IsChangedSize turn the two behaviours on or off.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using Tiger.bas.Configuration;

namespace VelteTor.Dialogs
{
    public class winbase : Window
    {
        /// <summary>
        /// Win32 SendMessage, used only by ResizeWindow to send the sizing command.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        const int WM_SYSCOMMAND = 0x112;

        /// <summary>
        /// ResizeWindow adds these values to the command number, so renumbering them changes the
        /// edge that is requested; member names must match the rectangle names after "Resize".
        /// </summary>
        public enum ResizeDirection
        {
            Left = 1,
            Right = 2,
            Top = 3,
            TopLeft = 4,
            TopRight = 5,
            Bottom = 6,
            BottomLeft = 7,
            BottomRight = 8,
        }

        /// <summary>
        /// Set in SourceInitialized and needed by ResizeWindow; it is null before the native window
        /// exists.
        /// </summary>
        HwndSource HwndSource;

        /// <summary>
        /// One cursor per edge; opposite corners share a diagonal cursor.
        /// </summary>
        Dictionary<ResizeDirection, Cursor> cursors = new Dictionary<ResizeDirection, Cursor>() 
            { 
                { ResizeDirection.Top, Cursors.SizeNS }, 
                { ResizeDirection.Bottom, Cursors.SizeNS }, 
                { ResizeDirection.Left, Cursors.SizeWE }, 
                { ResizeDirection.Right, Cursors.SizeWE }, 
                { ResizeDirection.TopLeft, Cursors.SizeNWSE }, 
                { ResizeDirection.BottomRight, Cursors.SizeNWSE }, 
                { ResizeDirection.TopRight, Cursors.SizeNESW }, 
                { ResizeDirection.BottomLeft, Cursors.SizeNESW }
            };

        private bool _IsCanDragMove = true;
        private bool _IsChangedSize = true;
        public winbase()
        {
            this.SourceInitialized += (sender, e) =>
            {
                HwndSource = PresentationSource.FromVisual(sender as Visual) as HwndSource;
            };

            this.Loaded += Winbase_Loaded;
            this.MouseMove += Window_MouseMove;
            this.Title = "APP";
        }

        private void Winbase_Loaded(object sender, RoutedEventArgs e)
        {
            // FindName resolves against this window as the templated parent, so only a window that
            // uses CustomWindowTemplate gets the resize edges. All eight rectangles must exist, or
            // the code below throws NullReferenceException.
            ControlTemplate template = Application.Current.Resources["CustomWindowTemplate"] as ControlTemplate;
            if (template != null && Template == template)
            {
                Rectangle top_left = template.FindName("ResizeTopLeft", this) as Rectangle;
                Rectangle top = template.FindName("ResizeTop", this) as Rectangle;
                Rectangle top_right = template.FindName("ResizeTopRight", this) as Rectangle;
                Rectangle left = template.FindName("ResizeLeft", this) as Rectangle;
                Rectangle right = template.FindName("ResizeRight", this) as Rectangle;
                Rectangle bottom_left = template.FindName("ResizeBottomLeft", this) as Rectangle;
                Rectangle bottom = template.FindName("ResizeBottom", this) as Rectangle;
                Rectangle bottom_right = template.FindName("ResizeBottomRight", this) as Rectangle;
                // When resizing is off, the rectangles are only made transparent and stay wired;
                // ResizePressed returns early while IsChangedSize is false.
                if (!IsChangedSize)
                { 
                    top_left.Fill = Brushes.Transparent;
                    top.Fill = Brushes.Transparent;
                    top_right.Fill = Brushes.Transparent;
                    left.Fill = Brushes.Transparent;
                    right.Fill = Brushes.Transparent;
                    bottom_left.Fill = Brushes.Transparent;
                    bottom.Fill = Brushes.Transparent;
                    bottom_right.Fill = Brushes.Transparent;
                }
                // Both MouseMove and MouseDown are handled, so hovering sets the cursor and moving
                // with the button already held also starts sizing.
                top_left.MouseDown += ResizePressed;
                top_left.MouseMove += ResizePressed;
                top.MouseDown += ResizePressed;
                top.MouseMove += ResizePressed;
                top_right.MouseDown += ResizePressed;
                top_right.MouseMove += ResizePressed;

                left.MouseDown += ResizePressed;
                left.MouseMove += ResizePressed;
                right.MouseDown += ResizePressed;
                right.MouseMove += ResizePressed;

                bottom_left.MouseDown += ResizePressed;
                bottom_left.MouseMove += ResizePressed;
                bottom.MouseDown += ResizePressed;
                bottom.MouseMove += ResizePressed;
                bottom_right.MouseDown += ResizePressed;
                bottom_right.MouseMove += ResizePressed;
            }
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.IsChangedSize)
            {
                // With no button pressed, a pointer over any element whose name lacks "Resize"
                // resets the cursor that ResizePressed set.
                if (Mouse.LeftButton != MouseButtonState.Pressed)
                {
                    var element = e.OriginalSource as FrameworkElement;

                    if (element != null && !element.Name.Contains("Resize"))
                        this.Cursor = Cursors.Arrow;
                }
            }
            if (IsCanDragMove)
            {
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    // Dragging starts only from the top 30 pixels across the full width; DragMove
                    // requires the left button to be down, which is checked first.
                    Rect rect = new Rect(0, 0, this.ActualWidth, 30);
                    Point pp = e.GetPosition(this);
                    if (rect.Contains(pp))
                        this.DragMove();
                }
            }

        }

        /// <summary>
        /// 是否允许拖拽移动
        /// </summary>
        public bool IsCanDragMove
        {
            get { return _IsCanDragMove; }
            set { _IsCanDragMove = value; }
        }

        void ResizePressed(object sender, MouseEventArgs e)
        {
            if (!IsChangedSize) return;
            var element = sender as FrameworkElement;
            // The rectangle name without "Resize" gives the enum member, e.g. ResizeBottomRight
            // gives BottomRight (8); a name that matches no member makes Enum.Parse throw.
            ResizeDirection direction = (ResizeDirection)Enum.Parse(typeof(ResizeDirection), element.Name.Replace("Resize", ""));
            this.Cursor = cursors[direction];

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ResizeWindow(direction);
            }
        }
        private void ResizeWindow(ResizeDirection direction)
        {
            // The direction is added to 61440, so BottomRight sends 61448 as the WM_SYSCOMMAND
            // parameter and the system runs its own sizing for that edge.
            SendMessage(HwndSource.Handle, WM_SYSCOMMAND, (IntPtr)(61440 + (int)direction), IntPtr.Zero);
        }

        /// <summary>
        /// 是否允许改变窗口大小
        /// </summary>
        public bool IsChangedSize
        {
            get { return _IsChangedSize; }
            set { _IsChangedSize = value; }
        }
    }
}
