// Stand-in for Xamarin.Forms (not served by NuGet here): bindable properties, the property store and value conversion.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Xamarin.Forms
{
    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate void BindingPropertyChangedDelegate<in TPropertyType>(BindableObject bindable, TPropertyType oldValue, TPropertyType newValue);
    public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
    public delegate bool ValidateValueDelegate<in TPropertyType>(BindableObject bindable, TPropertyType value);
    public delegate object CoerceValueDelegate(BindableObject bindable, object value);
    public delegate object CreateDefaultValueDelegate(BindableObject bindable);

    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        public bool IsReadOnly { get; }
        internal bool IsAttached { get; }
        internal ValidateValueDelegate ValidateValue;
        internal BindingPropertyChangedDelegate PropertyChanged;
        internal BindingPropertyChangingDelegate PropertyChanging;
        internal CoerceValueDelegate CoerceValue;
        internal CreateDefaultValueDelegate DefaultValueCreator;

        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
            ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
            CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator, bool isReadOnly, bool attached)
        {
            if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));
            if (returnType == null) throw new ArgumentNullException(nameof(returnType));
            PropertyName = propertyName;
            ReturnType = returnType;
            DeclaringType = declaringType;
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            else if (defaultValue != null && !returnType.IsInstanceOfType(defaultValue) && BindableObject.TryConvert(defaultValue, returnType, out object converted))
                defaultValue = converted;
            DefaultValue = defaultValue;
            DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
            ValidateValue = validateValue;
            PropertyChanged = propertyChanged;
            PropertyChanging = propertyChanging;
            CoerceValue = coerceValue;
            DefaultValueCreator = defaultValueCreator;
            IsReadOnly = isReadOnly;
            IsAttached = attached;
        }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged,
                propertyChanging, coerceValue, defaultValueCreator, false, false);

        [Obsolete("Create<> (generic) is obsolete as of version 2.1.0 and is no longer supported.")]
        public static BindableProperty Create<TDeclarer, TPropertyType>(Expression<Func<TDeclarer, TPropertyType>> getter, TPropertyType defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate<TPropertyType> validateValue = null,
            BindingPropertyChangedDelegate<TPropertyType> propertyChanged = null) where TDeclarer : BindableObject
        {
            var member = getter.Body as MemberExpression ?? (getter.Body as UnaryExpression)?.Operand as MemberExpression;
            if (member == null) throw new ArgumentException("getter must be a property access", nameof(getter));
            return Create(member.Member.Name, typeof(TPropertyType), typeof(TDeclarer), defaultValue, defaultBindingMode,
                validateValue == null ? null : (b, v) => validateValue(b, (TPropertyType)v),
                propertyChanged == null ? null : (b, o, n) => propertyChanged(b, (TPropertyType)o, (TPropertyType)n));
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged,
                propertyChanging, coerceValue, defaultValueCreator, false, true);

        public static BindablePropertyKey CreateReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindablePropertyKey(new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, false));

        public static BindablePropertyKey CreateAttachedReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindablePropertyKey(new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, true));

        internal object GetDefaultValue(BindableObject bindable) => DefaultValueCreator != null ? DefaultValueCreator(bindable) : DefaultValue;

        public override string ToString() => (DeclaringType?.Name ?? "?") + "." + PropertyName;
    }

    public sealed class BindablePropertyKey
    {
        public BindableProperty BindableProperty { get; }
        internal BindablePropertyKey(BindableProperty property) { BindableProperty = property; }
    }

    public abstract partial class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object),
            typeof(BindableObject), null, BindingMode.OneWay, propertyChanged: (b, o, n) => b.BindingContextChangedCore());

        internal enum ValueSource { Default, Inherited, Style, Local }

        internal sealed class Slot
        {
            public BindableProperty Property;
            public object Value;
            public ValueSource Source;
            public BindingBase Binding;
            public string DynamicKey;
            public bool DynamicFromStyle;
            public bool DefaultCreated;
        }

        readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();
        readonly object _lock = new object();

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        internal Slot GetSlot(BindableProperty property, bool create)
        {
            lock (_lock)
            {
                if (_slots.TryGetValue(property, out Slot slot) || !create) return slot;
                slot = new Slot { Property = property, Source = ValueSource.Default };
                _slots[property] = slot;
                return slot;
            }
        }

        internal List<Slot> SlotsSnapshot()
        {
            lock (_lock) return _slots.Values.ToList();
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            Slot slot = GetSlot(property, false);
            if (slot != null && (slot.Source != ValueSource.Default || slot.DefaultCreated)) return slot.Value;
            if (property.DefaultValueCreator != null)
            {
                slot = GetSlot(property, true);
                slot.Value = property.DefaultValueCreator(this);
                slot.DefaultCreated = true;
                return slot.Value;
            }
            return property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            SetValueCore(property, value, ValueSource.Local, clearBindings: true);
        }

        public void SetValue(BindablePropertyKey propertyKey, object value)
        {
            if (propertyKey == null) throw new ArgumentNullException(nameof(propertyKey));
            SetValueCore(propertyKey.BindableProperty, value, ValueSource.Local, clearBindings: false);
        }

        public void ClearValue(BindableProperty property)
        {
            // A read-only property is cleared here through this overload too; Xamarin.Forms throws
            // InvalidOperationException for it unless the BindablePropertyKey overload is used.
            Slot slot = GetSlot(property, false);
            if (slot == null) return;
            object old = GetValue(property);
            RemoveBinding(property);
            slot.DynamicKey = null;
            slot.Source = ValueSource.Default;
            slot.DefaultCreated = false;
            slot.Value = null;
            object now = GetValue(property);
            if (!Equals(old, now)) RaiseChanged(property, old, now, null);
        }

        public void ClearValue(BindablePropertyKey propertyKey) => ClearValue(propertyKey.BindableProperty);

        public bool IsSet(BindableProperty property)
        {
            Slot slot = GetSlot(property, false);
            return slot != null && slot.Source != ValueSource.Default && slot.Source != ValueSource.Inherited;
        }

        /// <summary>Converts (leniently), stores and notifies. Incompatible values are logged and ignored.</summary>
        internal bool SetValueCore(BindableProperty property, object value, ValueSource source, bool clearBindings, BindingBase fromBinding = null, bool fromDynamic = false)
        {
            if (!TryConvert(value, property.ReturnType, out object converted))
            {
                Debug.WriteLine($"Xamarin.Forms stand-in: can not convert {value} ({value?.GetType().Name ?? "null"}) to {property.ReturnType.Name} for {GetType().Name}.{property.PropertyName}");
                return false;
            }
            value = converted;
            // A rejected value is logged and dropped here, with false returned to the caller;
            // Xamarin.Forms throws ArgumentException when ValidateValue rejects a value.
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
            {
                Debug.WriteLine($"Xamarin.Forms stand-in: invalid value {value} for {property.PropertyName}");
                return false;
            }
            if (property.CoerceValue != null) value = property.CoerceValue(this, value);

            Slot slot = GetSlot(property, true);
            object original = GetValue(property);
            bool same = ReferenceEquals(property, BindingContextProperty) ? ReferenceEquals(value, original) : Equals(value, original);

            if (!same)
            {
                property.PropertyChanging?.Invoke(this, original, value);
                OnPropertyChanging(property.PropertyName);
            }

            // a local value wins over inherited/style values and replaces one-way bindings and dynamic resources
            if (fromBinding == null && !fromDynamic)
            {
                if (clearBindings && slot.DynamicKey != null && !(source == ValueSource.Style && slot.DynamicFromStyle)) slot.DynamicKey = null;
                if (clearBindings && slot.Binding != null)
                {
                    BindingMode mode = slot.Binding.GetRealizedMode(property);
                    if (mode == BindingMode.OneWay || mode == BindingMode.OneTime) RemoveBinding(property);
                }
            }
            slot.Value = value;
            slot.DefaultCreated = false;
            if (slot.Source != ValueSource.Local || source == ValueSource.Local) slot.Source = source;

            if (!same) RaiseChanged(property, original, value, fromBinding);
            return true;
        }

        void RaiseChanged(BindableProperty property, object original, object value, BindingBase fromBinding)
        {
            Slot slot = GetSlot(property, false);
            BindingBase binding = slot?.Binding;
            if (binding != null && binding != fromBinding) binding.TargetChanged(this, property);
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, original, value);
        }

        internal void SetValueFromBinding(BindableProperty property, object value, BindingBase binding)
        {
            Slot slot = GetSlot(property, true);
            ValueSource src = slot.Source == ValueSource.Default || slot.Source == ValueSource.Inherited ? ValueSource.Local : slot.Source;
            if (ReferenceEquals(property, BindingContextProperty)) src = ValueSource.Local;
            SetValueCore(property, value, src, false, binding);
        }

        internal void SetValueFromDynamic(BindableProperty property, object value, ValueSource source)
            => SetValueCore(property, value, source, false, null, true);

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            BindingBase instance = binding.CloneForTarget();
            Slot slot = GetSlot(targetProperty, true);
            slot.Binding = instance;
            slot.DynamicKey = null;
            instance.Attach(this, targetProperty);
        }

        public void RemoveBinding(BindableProperty property)
        {
            Slot slot = GetSlot(property, false);
            if (slot?.Binding == null) return;
            BindingBase b = slot.Binding;
            slot.Binding = null;
            b.Detach();
        }

        internal BindingBase GetBinding(BindableProperty property) => GetSlot(property, false)?.Binding;

        protected void ApplyBindings()
        {
            foreach (Slot slot in SlotsSnapshot())
                if (slot.Binding != null && !ReferenceEquals(slot.Property, BindingContextProperty)) slot.Binding.ContextChanged();
        }

        void BindingContextChangedCore()
        {
            ApplyBindings();
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged()
        {
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The context a binding without Source reads: the own BindingContext, or the parent's for a binding on BindingContext itself.</summary>
        internal virtual object GetContextForBinding(BindableProperty property) => ReferenceEquals(property, BindingContextProperty) ? null : BindingContext;

        internal bool BindingContextIsLocal
        {
            get
            {
                Slot slot = GetSlot(BindingContextProperty, false);
                return slot != null && (slot.Source == ValueSource.Local || slot.Binding != null);
            }
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null || bindable.BindingContextIsLocal) return;
            Slot slot = bindable.GetSlot(BindingContextProperty, true);
            object old = bindable.BindingContext;
            slot.Value = value;
            slot.Source = ValueSource.Inherited;
            if (!ReferenceEquals(old, value))
            {
                bindable.OnPropertyChanging(nameof(BindingContext));
                bindable.OnPropertyChanged(nameof(BindingContext));
                bindable.BindingContextChangedCore();
            }
        }

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

        public void UnapplyBindings()
        {
            foreach (Slot slot in SlotsSnapshot()) slot.Binding?.Detach();
        }

        // ------------------------------------------------------------------ conversion

        static readonly HashSet<Type> NumericTypes = new HashSet<Type>
        {
            typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong),
            typeof(float), typeof(double), typeof(decimal)
        };

        /// <summary>
        /// Lenient conversion used by SetValue, bindings, setters and the XAML loader: assignable values pass; implicit operators
        /// (OnPlatform/OnIdiom to T, double to Thickness...); numbers between numeric types and to string; strings parsed
        /// into the Forms value types, enums (case-insensitive), bool and numbers (invariant culture).
        /// </summary>
        public static bool TryConvert(object value, Type target, out object result) => TryConvert(value, target, out result, 0);

        static bool TryConvert(object value, Type target, out object result, int depth)
        {
            result = value;
            if (target == null || target == typeof(object)) return true;
            if (value == null) return !target.IsValueType || Nullable.GetUnderlyingType(target) != null;
            Type source = value.GetType();
            if (target.IsAssignableFrom(source)) return true;
            Type underlying = Nullable.GetUnderlyingType(target);
            if (underlying != null) return TryConvert(value, underlying, out result, depth);

            try
            {
                MethodInfo op = FindImplicit(source, target);
                if (op != null)
                {
                    result = op.Invoke(null, new[] { value });
                    return true;
                }
                if (NumericTypes.Contains(source))
                {
                    // numeric widening before an operator: int -> double -> Thickness
                    MethodInfo fromDouble = FindImplicit(typeof(double), target);
                    if (fromDouble != null)
                    {
                        result = fromDouble.Invoke(null, new object[] { Convert.ToDouble(value, CultureInfo.InvariantCulture) });
                        return true;
                    }
                }
                if (depth < 2)
                {
                    // e.g. OnIdiom<double> -> double -> Thickness
                    foreach (MethodInfo m in source.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (m.Name != "op_Implicit" || m.ReturnType == source || m.ReturnType.IsByRefLike || m.GetParameters()[0].ParameterType != source) continue;
                        object mid = m.Invoke(null, new[] { value });
                        if (mid != null && TryConvert(mid, target, out result, depth + 1)) return true;
                    }
                }

                // Strings are parsed into Color, Thickness, enums, numbers and the like for every
                // SetValue and binding here; Xamarin.Forms' SetValue does no such parsing, which
                // there is the work of the XAML type converters.
                if (value is string s) return TryParseString(s, target, out result);

                if (target == typeof(string))
                {
                    if (value is IConvertible c) { result = c.ToString(CultureInfo.InvariantCulture); return true; }
                    if (value is Enum || value is Color || value is Thickness || value is GridLength) { result = value.ToString(); return true; }
                    return false;
                }
                if (NumericTypes.Contains(source) && NumericTypes.Contains(target))
                {
                    result = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                    return true;
                }
                if (target.IsEnum && NumericTypes.Contains(source))
                {
                    result = Enum.ToObject(target, value);
                    return true;
                }
                if (target == typeof(bool) && value is IConvertible && NumericTypes.Contains(source))
                {
                    result = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Xamarin.Forms stand-in: conversion of {value} to {target.Name} failed: {ex.Message}");
            }
            result = null;
            return false;
        }

        static MethodInfo FindImplicit(Type source, Type target)
        {
            foreach (Type t in new[] { target, source })
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if (m.Name != "op_Implicit" || !target.IsAssignableFrom(m.ReturnType)) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(source)) return m;
                }
            return null;
        }

        static bool TryParseString(string s, Type target, out object result)
        {
            result = null;
            string t = s.Trim();
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (target == typeof(string)) { result = s; return true; }
            if (target.IsEnum)
            {
                if (Enum.TryParse(target, t.Replace("|", ","), true, out object e)) { result = e; return true; }
                return false;
            }
            if (target == typeof(bool))
            {
                if (bool.TryParse(t, out bool b)) { result = b; return true; }
                return false;
            }
            if (NumericTypes.Contains(target))
            {
                if (double.TryParse(t, NumberStyles.Float | NumberStyles.AllowThousands, inv, out double d))
                {
                    result = Convert.ChangeType(d, target, inv);
                    return true;
                }
                if (target == typeof(double) && NamedFontSize(t, out double named)) { result = named; return true; }
                return false;
            }
            if (target == typeof(Color)) return Color.TryParse(t, out result);
            if (target == typeof(Thickness)) { if (ParseDoubles(t, out double[] v) && (v.Length == 1 || v.Length == 2 || v.Length == 4)) { result = v.Length == 1 ? new Thickness(v[0]) : v.Length == 2 ? new Thickness(v[0], v[1]) : new Thickness(v[0], v[1], v[2], v[3]); return true; } return false; }
            if (target == typeof(CornerRadius)) { if (ParseDoubles(t, out double[] v) && (v.Length == 1 || v.Length == 4)) { result = v.Length == 1 ? new CornerRadius(v[0]) : new CornerRadius(v[0], v[1], v[2], v[3]); return true; } return false; }
            if (target == typeof(Rectangle)) { if (ParseDoubles(t, out double[] v) && v.Length == 4) { result = new Rectangle(v[0], v[1], v[2], v[3]); return true; } return false; }
            if (target == typeof(Size)) { if (ParseDoubles(t, out double[] v) && v.Length == 2) { result = new Size(v[0], v[1]); return true; } return false; }
            if (target == typeof(Point)) { if (ParseDoubles(t, out double[] v) && v.Length == 2) { result = new Point(v[0], v[1]); return true; } return false; }
            if (target == typeof(GridLength)) return GridLength.TryParse(t, out result);
            if (target == typeof(LayoutOptions)) return LayoutOptions.TryParse(t, out result);
            if (target == typeof(Keyboard)) { result = Keyboard.FromName(t); return result != null; }
            if (target == typeof(Easing)) { result = Easing.FromName(t); return result != null; }
            if (target == typeof(Uri)) { result = new Uri(t, UriKind.RelativeOrAbsolute); return true; }
            if (target == typeof(TimeSpan)) { if (TimeSpan.TryParse(t, inv, out TimeSpan ts)) { result = ts; return true; } return false; }
            if (target == typeof(DateTime)) { if (DateTime.TryParse(t, inv, DateTimeStyles.None, out DateTime dt)) { result = dt; return true; } return false; }
            if (target == typeof(Type)) { result = Type.GetType(t); return result != null; }
            if (target.IsAssignableFrom(typeof(List<string>)))
            {
                result = t.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
                return true;
            }
            if (target == typeof(ImageSource) || target == typeof(FileImageSource)) { result = ImageSource.FromFile(t); return true; }
            if (target == typeof(WebViewSource)) { result = new UrlWebViewSource { Url = t }; return true; }
            if (target == typeof(FormattedString)) { result = (FormattedString)s; return true; }
            return false;
        }

        internal static bool NamedFontSize(string name, out double size)
        {
            // These sizes are fixed here; Xamarin.Forms gets named font sizes from the platform
            // through Device.GetNamedSize, so there they vary with the platform and device.
            switch (name.ToLowerInvariant())
            {
                case "default": size = 14; return true;
                case "micro": size = 10; return true;
                case "small": size = 14; return true;
                case "medium": size = 17; return true;
                case "large": size = 22; return true;
                case "body": size = 16; return true;
                case "header": size = 14; return true;
                case "title": size = 24; return true;
                case "subtitle": size = 16; return true;
                case "caption": size = 12; return true;
                default: size = 0; return false;
            }
        }

        static bool ParseDoubles(string s, out double[] values)
        {
            string[] parts = s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            values = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])) return false;
            return parts.Length > 0;
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null)
            => self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
    }
}
