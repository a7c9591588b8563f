// Stands in for Mono.Android's Android.Graphics and Android.Graphics.Drawables (Xamarin.Android, not served): colours,
// rectangles, paths and paints that keep their values; nothing draws. Paint.GetTextBounds measures text with a fixed
// per-character advance model so text widths are deterministic.
using System;
using System.Collections.Generic;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            argb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        public byte A => (byte)((argb >> 24) & 0xFF);

        public byte R => (byte)((argb >> 16) & 0xFF);

        public byte G => (byte)((argb >> 8) & 0xFF);

        public byte B => (byte)(argb & 0xFF);

        public static Color Transparent => new Color(0);

        public static Color Black => new Color(unchecked((int)0xFF000000));

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public int ToArgb() => argb;

        public static explicit operator int(Color color) => color.argb;

        public override string ToString() => $"#{(uint)argb:X8}";
    }

    public class Rect
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class RectF : IDisposable
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }

        public float Width() => Right - Left;

        public float Height() => Bottom - Top;

        public void Dispose()
        {
        }
    }

    public class Typeface
    {
        Typeface(string assetPath)
        {
            AssetPath = assetPath;
        }

        public static Typeface Default { get; } = new Typeface(null);

        // The font file in the app's assets this typeface was made from.
        public string AssetPath { get; }

        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            if (mgr == null)
                throw new ArgumentNullException(nameof(mgr));
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(nameof(path));
            // Android opens the font asset and throws when it cannot be found; here the path is
            // only kept, so a wrong font file name goes unnoticed.
            return new Typeface(path);
        }
    }

    public class Paint : IDisposable
    {
        Style style = Style.Fill;

        public bool AntiAlias { get; set; }

        public float StrokeWidth { get; set; }

        // Text size in pixels (Android's default is 12).
        public float TextSize { get; set; } = 12f;

        public Typeface Typeface { get; set; } = Typeface.Default;

        public Style GetStyle() => style;

        public void SetStyle(Style style)
        {
            this.style = style ?? throw new ArgumentNullException(nameof(style));
        }

        // Bounds of the characters [start, end) of text drawn at (0, 0): each character advances by a fixed share of
        // the text size (narrow, regular, wide glyphs), ascent 3/4 and descent 1/4 of the text size.
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            if (bounds == null)
                throw new ArgumentNullException(nameof(bounds));
            if (start < 0 || end > text.Length || start > end)
                throw new IndexOutOfRangeException();
            if (start == end)
            {
                bounds.Set(0, 0, 0, 0);
                return;
            }
            double advance = 0;
            for (int i = start; i < end; i++)
                advance += Advance(text[i]);
            // Android measures with the typeface's glyphs, while here Typeface is ignored: for
            // "Hi" at size 12, 'H' adds 0.65 and 'i' 0.25, so the bounds are (0, -9, 11, 3), with
            // right ceil(0.9 × 12 = 10.8), top -ceil(9) and bottom ceil(3).
            bounds.Set(0, -(int)Math.Ceiling(TextSize * 0.75), (int)Math.Ceiling(advance * TextSize), (int)Math.Ceiling(TextSize * 0.25));
        }

        static double Advance(char c)
        {
            // 'I', 'M' and 'W' match these lists before char.IsUpper is tried, so 'I' advances
            // 0.35 and 'M' 0.85 rather than 0.65.
            if (" .,:;'!|ijl".IndexOf(c) >= 0)
                return 0.25;
            if ("ftrI()[]".IndexOf(c) >= 0)
                return 0.35;
            if ("mwMW".IndexOf(c) >= 0)
                return 0.85;
            if (char.IsUpper(c))
                return 0.65;
            if (char.IsDigit(c) || char.IsLower(c))
                return 0.55;
            return 0.6;
        }

        public void Dispose()
        {
        }

        // A Java enum, so a class (and disposable, as the app puts it in using).
        public sealed class Style : IDisposable
        {
            Style(string name)
            {
                Name = name;
            }

            public static Style Fill { get; } = new Style("FILL");

            public static Style Stroke { get; } = new Style("STROKE");

            public static Style FillAndStroke { get; } = new Style("FILL_AND_STROKE");

            public string Name { get; }

            public override string ToString() => Name;

            public void Dispose()
            {
            }
        }
    }

    public class Path : IDisposable
    {
        readonly List<(RectF rect, float rx, float ry, Direction dir)> roundRects = new List<(RectF, float, float, Direction)>();

        public bool IsEmpty => roundRects.Count == 0;

        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir)
        {
            roundRects.Add((rect ?? throw new ArgumentNullException(nameof(rect)), rx, ry, dir));
        }

        public void Dispose()
        {
        }

        // A Java enum, so a class (and disposable, as the app puts it in using).
        public sealed class Direction : IDisposable
        {
            Direction(string name)
            {
                Name = name;
            }

            public static Direction Cw { get; } = new Direction("CW");

            public static Direction Ccw { get; } = new Direction("CCW");

            public string Name { get; }

            public override string ToString() => Name;

            public void Dispose()
            {
            }
        }
    }

    public class Canvas
    {
        // Nothing draws here.
        public void DrawPath(Path path, Paint paint)
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Android.Graphics.Color color)
        {
            Color = color;
        }

        public Android.Graphics.Color Color { get; set; }
    }

    public class GradientDrawable : Drawable
    {
        readonly Orientation orientation;
        readonly int[] colors;

        public GradientDrawable(Orientation orientation, int[] colors)
        {
            this.orientation = orientation;
            this.colors = colors == null ? null : (int[])colors.Clone();
        }

        public Orientation GetOrientation() => orientation;

        public int[] GetColors() => colors == null ? null : (int[])colors.Clone();

        // A Java enum, so a class.
        public sealed class Orientation
        {
            Orientation(string name)
            {
                Name = name;
            }

            public static Orientation TopBottom { get; } = new Orientation("TOP_BOTTOM");

            public static Orientation BottomTop { get; } = new Orientation("BOTTOM_TOP");

            public static Orientation LeftRight { get; } = new Orientation("LEFT_RIGHT");

            public static Orientation RightLeft { get; } = new Orientation("RIGHT_LEFT");

            public string Name { get; }

            public override string ToString() => Name;
        }
    }
}
