// Stand-in for Xamarin.Forms (not served by NuGet here): value types (Color, Thickness, GridLength, LayoutOptions...), Easing, Keyboard and enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Xamarin.Forms
{
    /// <summary>
    /// Unlike the Xamarin.Forms Color, which also carries HSL data (Hue, Saturation, Luminosity,
    /// FromHsla), this stub keeps only the four RGBA components plus the Default flag.
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        readonly bool _isDefault;

        public Color(double r, double g, double b, double a)
        {
            R = Clamp(r); G = Clamp(g); B = Clamp(b); A = Clamp(a);
            _isDefault = false;
        }

        public Color(double r, double g, double b) : this(r, g, b, 1) { }
        public Color(double value) : this(value, value, value, 1) { }

        Color(bool isDefault)
        {
            R = G = B = A = -1;
            _isDefault = isDefault;
        }

        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public bool IsDefault => _isDefault;

        public static Color Default => new Color(true);
        public static Color Accent { get; set; } = FromRgb(0x33, 0x99, 0xFF);

        public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);
        public static Color FromRgb(double r, double g, double b) => new Color(r, g, b, 1);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromUint(uint argb) => FromRgba((int)((argb >> 16) & 0xff), (int)((argb >> 8) & 0xff), (int)(argb & 0xff), (int)(argb >> 24));

        /// <summary>#RGB, #ARGB, #RRGGBB, #AARRGGBB (the '#' is optional).</summary>
        public static Color FromHex(string hex)
        {
            // Each single digit is multiplied by 17, so "#F80" gives red 255, green 136 and blue
            // 0. The four- and eight-digit forms put alpha first, so "#80FF0000" is red with alpha
            // 128. Digits are read with int.Parse, so a character such as 'G' raises
            // FormatException and the catch returns Default. Xamarin.Forms instead reads an
            // unrecognized digit as 0 and still returns a color.
            if (hex == null || hex.Length < 3) return Default;
            string h = hex.Trim();
            if (h.StartsWith("#")) h = h.Substring(1);
            int N(int i) => int.Parse(h.Substring(i, 1), NumberStyles.HexNumber) * 17;
            int P(int i) => int.Parse(h.Substring(i, 2), NumberStyles.HexNumber);
            try
            {
                switch (h.Length)
                {
                    case 3: return FromRgb(N(0), N(1), N(2));
                    case 4: return FromRgba(N(1), N(2), N(3), N(0));
                    case 6: return FromRgb(P(0), P(2), P(4));
                    case 8: return FromRgba(P(2), P(4), P(6), P(0));
                    default: return Default;
                }
            }
            catch (FormatException) { return Default; }
        }

        /// <summary>
        /// Not a member of the public Xamarin.Forms Color. A name such as "Red" or "Color.Red" is
        /// matched case-insensitively by reflection against the static Color fields, with "Default"
        /// and "Accent" handled first because they are properties. A '#' string that FromHex turns
        /// into Default is rejected rather than accepted as Default.
        /// </summary>
        internal static bool TryParse(string value, out object color)
        {
            color = null;
            string v = value.Trim();
            if (v.StartsWith("#"))
            {
                Color c = FromHex(v);
                if (c.IsDefault) return false;
                color = c;
                return true;
            }
            string name = v.StartsWith("Color.", StringComparison.OrdinalIgnoreCase) ? v.Substring(6) : v;
            if (string.Equals(name, "Default", StringComparison.OrdinalIgnoreCase)) { color = Default; return true; }
            if (string.Equals(name, "Accent", StringComparison.OrdinalIgnoreCase)) { color = Accent; return true; }
            FieldInfo f = typeof(Color).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (f != null && f.FieldType == typeof(Color)) { color = f.GetValue(null); return true; }
            return false;
        }

        public Color WithAlpha(double alpha) => new Color(R, G, B, alpha);
        public Color MultiplyAlpha(double alpha) => new Color(R, G, B, A * alpha);

        public string ToHex()
        {
            int C(double d) => (int)Math.Round(d * 255);
            return IsDefault ? "#00000000" : $"#{C(A):X2}{C(R):X2}{C(G):X2}{C(B):X2}";
        }

        public bool Equals(Color other) => _isDefault == other._isDefault && R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(R, G, B, A, _isDefault);
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() => IsDefault ? "[Color: Default]" : string.Format(CultureInfo.InvariantCulture, "[Color: A={0}, R={1}, G={2}, B={3}]", A, R, G, B);

        public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color LightGray = FromRgb(211, 211, 211);
        public static readonly Color DarkGray = FromRgb(169, 169, 169);
        public static readonly Color DimGray = FromRgb(105, 105, 105);
        public static readonly Color Silver = FromRgb(192, 192, 192);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color DarkRed = FromRgb(139, 0, 0);
        public static readonly Color Green = FromRgb(0, 128, 0);
        public static readonly Color DarkGreen = FromRgb(0, 100, 0);
        public static readonly Color LightGreen = FromRgb(144, 238, 144);
        public static readonly Color Lime = FromRgb(0, 255, 0);
        public static readonly Color Blue = FromRgb(0, 0, 255);
        public static readonly Color DarkBlue = FromRgb(0, 0, 139);
        public static readonly Color LightBlue = FromRgb(173, 216, 230);
        public static readonly Color Navy = FromRgb(0, 0, 128);
        public static readonly Color Aqua = FromRgb(0, 255, 255);
        public static readonly Color Cyan = FromRgb(0, 255, 255);
        public static readonly Color Teal = FromRgb(0, 128, 128);
        public static readonly Color Yellow = FromRgb(255, 255, 0);
        public static readonly Color Orange = FromRgb(255, 165, 0);
        public static readonly Color DarkOrange = FromRgb(255, 140, 0);
        public static readonly Color Purple = FromRgb(128, 0, 128);
        public static readonly Color Fuchsia = FromRgb(255, 0, 255);
        public static readonly Color Magenta = FromRgb(255, 0, 255);
        public static readonly Color Pink = FromRgb(255, 192, 203);
        public static readonly Color Maroon = FromRgb(128, 0, 0);
        public static readonly Color Olive = FromRgb(128, 128, 0);
        public static readonly Color Brown = FromRgb(165, 42, 42);
        public static readonly Color Indigo = FromRgb(75, 0, 130);
        public static readonly Color WhiteSmoke = FromRgb(245, 245, 245);
        public static readonly Color Gainsboro = FromRgb(220, 220, 220);
        public static readonly Color SlateGray = FromRgb(112, 128, 144);
        public static readonly Color SkyBlue = FromRgb(135, 206, 235);
        public static readonly Color RoyalBlue = FromRgb(65, 105, 225);
        public static readonly Color Gold = FromRgb(255, 215, 0);
    }

    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;
        public bool IsDefault => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
        public static implicit operator Thickness(Size size) => new Thickness(size.Width, size.Height);

        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Left, Top, Right, Bottom);
    }

    public struct CornerRadius : IEquatable<CornerRadius>
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }
        public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight)
        {
            TopLeft = topLeft; TopRight = topRight; BottomLeft = bottomLeft; BottomRight = bottomRight;
        }

        public double TopLeft { get; }
        public double TopRight { get; }
        public double BottomLeft { get; }
        public double BottomRight { get; }

        public static implicit operator CornerRadius(double uniformRadius) => new CornerRadius(uniformRadius);

        public bool Equals(CornerRadius o) => TopLeft == o.TopLeft && TopRight == o.TopRight && BottomLeft == o.BottomLeft && BottomRight == o.BottomRight;
        public override bool Equals(object obj) => obj is CornerRadius c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(TopLeft, TopRight, BottomLeft, BottomRight);
        public static bool operator ==(CornerRadius a, CornerRadius b) => a.Equals(b);
        public static bool operator !=(CornerRadius a, CornerRadius b) => !a.Equals(b);
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength : IEquatable<GridLength>
    {
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute) { }

        public GridLength(double value, GridUnitType type)
        {
            if (value < 0 || double.IsNaN(value)) throw new ArgumentException("value is less than 0 or is not a number", nameof(value));
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public bool IsStar => GridUnitType == GridUnitType.Star;

        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);

        internal static bool TryParse(string s, out object result)
        {
            result = null;
            string v = s.Trim();
            if (string.Equals(v, "auto", StringComparison.OrdinalIgnoreCase)) { result = Auto; return true; }
            if (v == "*") { result = Star; return true; }
            if (v.EndsWith("*") && double.TryParse(v.Substring(0, v.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out double stars))
            {
                result = new GridLength(stars, GridUnitType.Star);
                return true;
            }
            if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double abs) && abs >= 0)
            {
                result = new GridLength(abs);
                return true;
            }
            return false;
        }

        public bool Equals(GridLength o) => Value == o.Value && GridUnitType == o.GridUnitType;
        public override bool Equals(object obj) => obj is GridLength g && Equals(g);
        public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
        public static bool operator ==(GridLength a, GridLength b) => a.Equals(b);
        public static bool operator !=(GridLength a, GridLength b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}.{1}", Value, GridUnitType);
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions : IEquatable<LayoutOptions>
    {
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }

        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        internal static bool TryParse(string s, out object result)
        {
            string v = s.Trim();
            if (v.StartsWith("LayoutOptions.", StringComparison.Ordinal)) v = v.Substring(14);
            FieldInfo f = typeof(LayoutOptions).GetField(v, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            result = f?.GetValue(null);
            return result != null;
        }

        public bool Equals(LayoutOptions o) => Alignment == o.Alignment && Expands == o.Expands;
        public override bool Equals(object obj) => obj is LayoutOptions l && Equals(l);
        public override int GetHashCode() => HashCode.Combine(Alignment, Expands);
        public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
    }

    public struct Point : IEquatable<Point>
    {
        public static Point Zero = new Point();
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        public bool Equals(Point o) => X == o.X && Y == o.Y;
        public override bool Equals(object obj) => obj is Point p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public static bool operator ==(Point a, Point b) => a.Equals(b);
        public static bool operator !=(Point a, Point b) => !a.Equals(b);
    }

    public struct Size : IEquatable<Size>
    {
        public static readonly Size Zero = new Size();
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool IsZero => Width == 0 && Height == 0;
        public bool Equals(Size o) => Width == o.Width && Height == o.Height;
        public override bool Equals(object obj) => obj is Size s && Equals(s);
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public static bool operator ==(Size a, Size b) => a.Equals(b);
        public static bool operator !=(Size a, Size b) => !a.Equals(b);
    }

    public struct SizeRequest
    {
        public SizeRequest(Size request, Size minimum) { Request = request; Minimum = minimum; }
        public SizeRequest(Size request) : this(request, request) { }
        public Size Request { get; set; }
        public Size Minimum { get; set; }
    }

    public struct Rectangle : IEquatable<Rectangle>
    {
        public static Rectangle Zero = new Rectangle();
        public Rectangle(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public Rectangle(Point loc, Size sz) : this(loc.X, loc.Y, sz.Width, sz.Height) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left => X;
        public double Top => Y;
        public double Right => X + Width;
        public double Bottom => Y + Height;
        public Point Location => new Point(X, Y);
        public Size Size => new Size(Width, Height);
        public Point Center => new Point(X + Width / 2, Y + Height / 2);
        public bool Equals(Rectangle o) => X == o.X && Y == o.Y && Width == o.Width && Height == o.Height;
        public override bool Equals(object obj) => obj is Rectangle r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public static bool operator ==(Rectangle a, Rectangle b) => a.Equals(b);
        public static bool operator !=(Rectangle a, Rectangle b) => !a.Equals(b);
    }

    public class Easing
    {
        readonly Func<double, double> _easingFunc;

        public Easing(Func<double, double> easingFunc) { _easingFunc = easingFunc ?? throw new ArgumentNullException(nameof(easingFunc)); }

        public double Ease(double v) => _easingFunc(v);

        public static implicit operator Easing(Func<double, double> func) => func == null ? null : new Easing(func);

        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI * 0.5f));
        public static readonly Easing SinIn = new Easing(x => 1.0f - Math.Cos(x * Math.PI * 0.5f));
        public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2.0f + 0.5f);
        public static readonly Easing CubicIn = new Easing(x => x * x * x);
        public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1.0f, 3.0f) + 1.0f);
        public static readonly Easing CubicInOut = new Easing(x => x < 0.5f ? Math.Pow(x * 2.0f, 3.0f) / 2.0f : (Math.Pow((x - 1) * 2.0f, 3.0f) + 2.0f) / 2.0f);
        public static readonly Easing BounceOut = new Easing(x => x < 1 / 2.75 ? 7.5625 * x * x : x < 2 / 2.75 ? 7.5625 * (x -= 1.5 / 2.75) * x + 0.75 : x < 2.5 / 2.75 ? 7.5625 * (x -= 2.25 / 2.75) * x + 0.9375 : 7.5625 * (x -= 2.625 / 2.75) * x + 0.984375);
        public static readonly Easing BounceIn = new Easing(x => 1.0 - BounceOut.Ease(1 - x));
        public static readonly Easing SpringIn = new Easing(x => x * x * ((1.70158f + 1) * x - 1.70158f));
        public static readonly Easing SpringOut = new Easing(x => (x - 1) * (x - 1) * ((1.70158f + 1) * (x - 1) + 1.70158f) + 1);

        internal static Easing FromName(string name)
        {
            string n = name.StartsWith("Easing.", StringComparison.Ordinal) ? name.Substring(7) : name;
            return typeof(Easing).GetField(n, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null) as Easing;
        }
    }

    [Flags]
    public enum KeyboardFlags { None = 0, CapitalizeSentence = 1, Spellcheck = 2, Suggestions = 4, CapitalizeWord = 8, CapitalizeCharacter = 16, CapitalizeNone = 32, All = -1 }

    public class Keyboard
    {
        readonly string _name;
        Keyboard(string name) { _name = name; }

        public static Keyboard Plain { get; } = new Keyboard(nameof(Plain));
        public static Keyboard Chat { get; } = new Keyboard(nameof(Chat));
        public static Keyboard Default { get; } = new Keyboard(nameof(Default));
        public static Keyboard Email { get; } = new Keyboard(nameof(Email));
        public static Keyboard Numeric { get; } = new Keyboard(nameof(Numeric));
        public static Keyboard Telephone { get; } = new Keyboard(nameof(Telephone));
        public static Keyboard Text { get; } = new Keyboard(nameof(Text));
        public static Keyboard Url { get; } = new Keyboard(nameof(Url));

        /// <summary>
        /// Xamarin.Forms returns a CustomKeyboard that exposes the flags. Here the result is a
        /// plain Keyboard whose flags survive only in its name, for example "Custom:Spellcheck,
        /// Suggestions" from ToString. Each call also makes a new instance, so two calls with equal
        /// flags give different objects.
        /// </summary>
        public static Keyboard Create(KeyboardFlags flags) => new Keyboard("Custom:" + flags);

        internal static Keyboard FromName(string name)
        {
            string n = name.StartsWith("Keyboard.", StringComparison.Ordinal) ? name.Substring(9) : name;
            return typeof(Keyboard).GetProperty(n, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null) as Keyboard;
        }

        public override string ToString() => _name;
    }

    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum TextAlignment { Start, Center, End }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    [Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
    public enum TextType { Text, Html }
    public enum TextTransform { None, Default, Lowercase, Uppercase }
    public enum Aspect { AspectFit, AspectFill, Fill }
    [Flags] public enum AbsoluteLayoutFlags { None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8, PositionProportional = 3, SizeProportional = 12, All = -1 }
    public enum MasterBehavior { Default, Popover, Split, SplitOnLandscape, SplitOnPortrait }
    public enum ListViewCachingStrategy { RetainElement = 0, RecycleElement = 1, RecycleElementAndDataTemplate = 3 }
    public enum SeparatorVisibility { Default, None }
    public enum ListViewSelectionMode { None, Single }
    public enum ScrollBarVisibility { Default, Always, Never }
    public enum ScrollToPosition { MakeVisible, Start, Center, End }
    public enum ConstraintType { RelativeToParent, RelativeToView, Constant }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }
    public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }
    public enum ToolbarItemOrder { Default, Primary, Secondary }
    public enum WebNavigationEvent { Back = 1, Forward, NewPage, Refresh }
    public enum WebNavigationResult { Success = 1, Cancel, Timeout, Failure }
}
