// Stand-in for Xamarin.Forms (not served by NuGet here): the binding engine (Binding over INotifyPropertyChanged), converters and commands.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        BindingMode _mode = BindingMode.Default;

        public BindingMode Mode
        {
            get => _mode;
            set
            {
                if (!Enum.IsDefined(typeof(BindingMode), value)) throw new ArgumentException("mode is not a valid BindingMode", nameof(value));
                _mode = value;
            }
        }

        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }

        internal BindingMode GetRealizedMode(BindableProperty property) => Mode != BindingMode.Default ? Mode : property.DefaultBindingMode;

        internal virtual object GetSourceValue(object value, Type targetPropertyType)
        {
            if (value == null && TargetNullValue != null) return TargetNullValue;
            if (StringFormat != null) return string.Format(StringFormat, value);
            return value;
        }

        internal abstract BindingBase CloneForTarget();
        internal abstract void Attach(BindableObject target, BindableProperty property);
        internal abstract void Detach();
        internal abstract void ContextChanged();
        internal abstract void TargetChanged(BindableObject target, BindableProperty property);
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";
        public static readonly object DoNothing = new object();

        public Binding() { }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
        public string UpdateSourceEventName { get; set; }

        // ---- per-target state (the instance attached to a target is a clone of what the code or the XAML created)
        BindableObject _target;
        BindableProperty _property;
        readonly List<(INotifyPropertyChanged owner, PropertyChangedEventHandler handler)> _subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        readonly object _gate = new object();

        internal override BindingBase CloneForTarget() => new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source)
        {
            TargetNullValue = TargetNullValue,
            FallbackValue = FallbackValue,
            UpdateSourceEventName = UpdateSourceEventName
        };

        internal override void Attach(BindableObject target, BindableProperty property)
        {
            _target = target;
            _property = property;
            Apply();
        }

        internal override void Detach()
        {
            Unsubscribe();
            _target = null;
        }

        // a binding with its own Source does not follow the binding context (it is applied once, when attached)
        internal override void ContextChanged() { if (Source == null) Apply(); }

        string[] Parts()
        {
            string p = Path?.Trim();
            if (string.IsNullOrEmpty(p) || p == SelfPath) return new string[0];
            // Segments are split on dots only, so indexer paths such as Items[0] or [Key], which
            // Xamarin.Forms resolves through the source's indexer, are looked up in this stub as
            // plain property names. Indexed properties are skipped in that lookup, so these paths
            // match nothing and are treated as a missing property.
            return p.Split('.').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
        }

        object CurrentSource() => Source ?? _target?.GetContextForBinding(_property);

        void Unsubscribe()
        {
            lock (_gate)
            {
                foreach (var s in _subscriptions) s.owner.PropertyChanged -= s.handler;
                _subscriptions.Clear();
            }
        }

        static PropertyInfo FindProperty(object owner, string name)
        {
            if (owner == null) return null;
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (pi != null && pi.GetIndexParameters().Length == 0) return pi;
            }
            return null;
        }

        void Apply()
        {
            BindableObject target = _target;
            BindableProperty property = _property;
            if (target == null) return;
            Unsubscribe();
            BindingMode mode = GetRealizedMode(property);
            object current = CurrentSource();
            if (current == null) return;
            bool listen = mode == BindingMode.OneWay || mode == BindingMode.TwoWay;
            string[] parts = Parts();
            if (mode == BindingMode.OneWayToSource)
            {
                PushToSource();
                return;
            }

            for (int i = 0; i < parts.Length; i++)
            {
                if (listen && current is INotifyPropertyChanged npc)
                {
                    string name = parts[i];
                    PropertyChangedEventHandler h = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) Apply();
                    };
                    npc.PropertyChanged += h;
                    lock (_gate) _subscriptions.Add((npc, h));
                }
                PropertyInfo pi = FindProperty(current, parts[i]);
                if (pi == null || !pi.CanRead)
                {
                    // a missing property fails silently (the real one only logs)
                    if (FallbackValue != null) target.SetValueFromBinding(property, FallbackValue, this);
                    return;
                }
                current = pi.GetValue(current);
                if (current == null && i < parts.Length - 1) return;
            }

            object value = current;
            if (Converter != null) value = Converter.Convert(value, property.ReturnType, ConverterParameter, CultureInfo.CurrentUICulture);
            if (ReferenceEquals(value, DoNothing)) return;
            value = base.GetSourceValue(value, property.ReturnType);
            if (_target == null) return;
            target.SetValueFromBinding(property, value, this);
        }

        internal override void TargetChanged(BindableObject target, BindableProperty property)
        {
            BindingMode mode = GetRealizedMode(property);
            if (mode == BindingMode.TwoWay || mode == BindingMode.OneWayToSource) PushToSource();
        }

        void PushToSource()
        {
            BindableObject target = _target;
            if (target == null) return;
            object owner = CurrentSource();
            string[] parts = Parts();
            if (owner == null || parts.Length == 0) return;
            for (int i = 0; i < parts.Length - 1 && owner != null; i++)
                owner = FindProperty(owner, parts[i])?.GetValue(owner);
            PropertyInfo pi = FindProperty(owner, parts[parts.Length - 1]);
            if (pi == null || !pi.CanWrite || pi.SetMethod == null || !pi.SetMethod.IsPublic) return;
            object value = target.GetValue(_property);
            if (Converter != null) value = Converter.ConvertBack(value, pi.PropertyType, ConverterParameter, CultureInfo.CurrentUICulture);
            if (ReferenceEquals(value, DoNothing)) return;
            if (!BindableObject.TryConvert(value, pi.PropertyType, out object converted)) return;
            object old = pi.CanRead ? pi.GetValue(owner) : null;
            if (Equals(old, converted) && pi.CanRead) return;
            pi.SetValue(owner, converted);
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        public Command(Action<object> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action execute) : this(o => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }

        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute)
        {
            _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));
        }

        public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute())
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
            if (canExecute == null) throw new ArgumentNullException(nameof(canExecute));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);

        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(o =>
        {
            if (TryParameter(o, out T t)) execute(t);
        })
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
        }

        public Command(Action<T> execute, Func<T, bool> canExecute) : base(o =>
        {
            if (TryParameter(o, out T t)) execute(t);
        }, o => TryParameter(o, out T t) && canExecute(t))
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
            if (canExecute == null) throw new ArgumentNullException(nameof(canExecute));
        }

        static bool TryParameter(object o, out T value)
        {
            value = default(T);
            if (o is T t) { value = t; return true; }
            if (o == null) return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
            if ((o is string || o is IConvertible) && BindableObject.TryConvert(o, typeof(T), out object c) && c is T ct)
            {
                value = ct;
                return true;
            }
            return false;
        }
    }
}
