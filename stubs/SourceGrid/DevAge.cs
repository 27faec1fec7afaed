// Stands in for the SourceGrid library's DevAge drawing and validation helpers; written from this project's calls.
using System;
using System.ComponentModel;
using System.Drawing;

namespace DevAge.Drawing
{
    /// <summary>Where a view puts its text: the value / 3 is the row (top, middle, bottom), the value % 3 the column.</summary>
    public enum ContentAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    /// <summary>Hands the Graphics to measure with to the cell views.</summary>
    public class MeasureHelper
    {
        public MeasureHelper(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; private set; }
    }

    /// <summary>The border drawn around a selection; a width of 0 draws none.</summary>
    public struct RectangleBorder
    {
        public RectangleBorder(Color color, int width) { Color = color; Width = width; }
        public Color Color;
        public int Width;
        public void SetWidth(int width) { Width = width; }

        public void Draw(Graphics g, Rectangle r)
        {
            if (Width <= 0) return;
            using (Pen p = new Pen(Color, Width) { Alignment = System.Drawing.Drawing2D.PenAlignment.Inset })
                g.DrawRectangle(p, r.X, r.Y, r.Width - 1, r.Height - 1);
        }
    }
}

namespace DevAge.Drawing.VisualElements
{
    /// <summary>Paints a raised column header, with a triangle when the grid is sorted by its column.</summary>
    public static class ColumnHeader
    {
        public static void Draw(Graphics g, Rectangle r, bool? sortAscending)
        {
            g.FillRectangle(SystemBrushes.Control, r);
            g.DrawLine(SystemPens.ControlLightLight, r.Left, r.Top, r.Right - 1, r.Top);
            g.DrawLine(SystemPens.ControlLightLight, r.Left, r.Top, r.Left, r.Bottom - 1);
            g.DrawLine(SystemPens.ControlDark, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            g.DrawLine(SystemPens.ControlDark, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
            if (sortAscending == null || r.Width < 16) return;
            int x = r.Right - 12, y = r.Top + r.Height / 2;
            Point[] arrow = sortAscending.Value
                ? new[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 2) }
                : new[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 2) };
            g.FillPolygon(SystemBrushes.ControlDark, arrow);
        }
    }
}

namespace DevAge.ComponentModel.Validator
{
    /// <summary>Turns the text typed into an editor into a value of the cell's type, and back.</summary>
    public class ValidatorTypeConverter
    {
        public ValidatorTypeConverter(Type valueType) { ValueType = valueType; }
        public Type ValueType { get; private set; }

        /// <summary>Throws when the text is not a valid value of ValueType.</summary>
        public object ValueToObject(string text)
        {
            if (ValueType == typeof(string)) return text;
            return TypeDescriptor.GetConverter(ValueType).ConvertFromString(text);
        }

        public string ValueToDisplayString(object value)
        {
            return value == null ? "" : TypeDescriptor.GetConverter(value.GetType()).ConvertToString(value);
        }
    }
}
