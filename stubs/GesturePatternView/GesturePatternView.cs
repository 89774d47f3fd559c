// Replacement for the FaulandCc.XF.GesturePatternView package, which is not served here: the view
// CreatePattern uses, with the touch input that a platform renderer would hand it.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FaulandCc.XF.GesturePatternView
{
    public class GesturePatternView : View
    {
        public static readonly BindableProperty GesturePatternValueProperty = BindableProperty.Create(
            nameof(GesturePatternValue), typeof(string), typeof(GesturePatternView), "", BindingMode.TwoWay);

        readonly List<int> touched = new List<int>();

        public event EventHandler<GesturePatternCompletedEventArgs> GesturePatternCompleted;
        public event EventHandler<TouchPointTouchedEventArgs> TouchPointTouched;

        public int HorizontalTouchPoints { get; set; } = 3;
        public int VerticalTouchPoints { get; set; } = 3;
        public Color TouchPointColor { get; set; }
        public Color TouchPointHighlightColor { get; set; }
        public Color LineDrawingColor { get; set; }
        public Color LineDrawnColor { get; set; }

        /// <summary>The numbers of the touched points, in the order they were touched.</summary>
        public string GesturePatternValue
        {
            get { return (string)GetValue(GesturePatternValueProperty); }
            set { SetValue(GesturePatternValueProperty, value); }
        }

        public void Clear()
        {
            touched.Clear();
            GesturePatternValue = "";
        }

        /// <summary>
        /// The finger reaches the point in this row and column; points are numbered 1 to
        /// HorizontalTouchPoints x VerticalTouchPoints, row by row, and each counts once.
        /// </summary>
        public void SendTouch(int row, int column)
        {
            int point = row * HorizontalTouchPoints + column + 1;
            if (touched.Contains(point))
                return;
            touched.Add(point);
            GesturePatternValue = string.Concat(touched);
            TouchPointTouched?.Invoke(this, new TouchPointTouchedEventArgs(point));
        }

        /// <summary>The finger is lifted: the pattern drawn so far is complete.</summary>
        public void SendRelease()
        {
            touched.Clear();
            GesturePatternCompleted?.Invoke(this, new GesturePatternCompletedEventArgs(GesturePatternValue));
        }
    }

    public class GesturePatternCompletedEventArgs : EventArgs
    {
        public GesturePatternCompletedEventArgs(string value) { GesturePatternValue = value; }
        public string GesturePatternValue { get; }
    }

    public class TouchPointTouchedEventArgs : EventArgs
    {
        public TouchPointTouchedEventArgs(int touchPoint) { TouchPoint = touchPoint; }
        public int TouchPoint { get; }
    }
}
