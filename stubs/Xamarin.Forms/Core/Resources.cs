// Stand-in for Xamarin.Forms (not served by NuGet here): ResourceDictionary (MergedWith), Style/Setter, OnPlatform/OnIdiom, DataTemplate and ContentPropertyAttribute.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public class ResourceDictionary : IDictionary<string, object>
    {
        static readonly Dictionary<Type, ResourceDictionary> s_instances = new Dictionary<Type, ResourceDictionary>();
        static readonly HashSet<Type> s_creating = new HashSet<Type>();

        readonly Dictionary<string, object> _inner = new Dictionary<string, object>();
        ResourceDictionary _mergedInstance;
        Type _mergedWith;
        readonly ObservableCollection<ResourceDictionary> _merged = new ObservableCollection<ResourceDictionary>();

        /// <summary>Merges the one shared instance of the given ResourceDictionary type (created with Activator on first use).</summary>
        public Type MergedWith
        {
            get => _mergedWith;
            set
            {
                // Setting a type here raises neither ValueChanged nor a dynamic-resource refresh
                // for the entries the merged instance brings in, whereas Xamarin.Forms raises its
                // values-changed notification for those entries.
                if (_mergedWith == value) return;
                if (value != null && !typeof(ResourceDictionary).IsAssignableFrom(value))
                    throw new ArgumentException("MergedWith should inherit from ResourceDictionary");
                _mergedWith = value;
                _mergedInstance = value == null ? null : GetShared(value);
            }
        }

        static ResourceDictionary GetShared(Type type)
        {
            lock (s_instances)
            {
                if (s_instances.TryGetValue(type, out ResourceDictionary rd)) return rd;
                if (!s_creating.Add(type)) return null;
                try
                {
                    rd = (ResourceDictionary)Activator.CreateInstance(type);
                    s_instances[type] = rd;
                    return rd;
                }
                finally { s_creating.Remove(type); }
            }
        }

        /// <summary>
        /// Adding a dictionary to or removing one from this collection raises no change
        /// notification in this stub, unlike Xamarin.Forms, which reports the values of an added
        /// dictionary as changed.
        /// </summary>
        public ICollection<ResourceDictionary> MergedDictionaries => _merged;

        public event EventHandler<string> ValueChanged;

        public object this[string index]
        {
            get
            {
                if (TryGetValue(index, out object value)) return value;
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
            set
            {
                lock (_inner) _inner[index] = value;
                OnValueChanged(index);
            }
        }

        void OnValueChanged(string key)
        {
            ValueChanged?.Invoke(this, key);
            DynamicResources.Changed(key);
        }

        public void Add(string key, object value)
        {
            lock (_inner)
            {
                if (_inner.ContainsKey(key)) throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
                _inner.Add(key, value);
            }
            OnValueChanged(key);
        }

        public void Add(Style style)
        {
            // Unlike Xamarin.Forms, which adds an implicit style under the type's full name with
            // Add (so a second one throws) and gathers class styles into a list under a prefixed
            // key, this stub overwrites any entry already present and stores a class style under
            // its bare Class name.
            string key = style.Class ?? style.TargetType.FullName;
            this[key] = style;
        }

        public void Add(ResourceDictionary mergedResourceDictionary) => _merged.Add(mergedResourceDictionary);

        public bool TryGetValue(string key, out object value)
        {
            // A null key gives false here, whereas Xamarin.Forms hands the key to its inner
            // Dictionary, which throws ArgumentNullException.
            if (key != null)
            {
                lock (_inner) if (_inner.TryGetValue(key, out value)) return true;
                if (_mergedInstance != null && _mergedInstance.TryGetValue(key, out value)) return true;
                foreach (ResourceDictionary rd in _merged.Reverse())
                    if (rd.TryGetValue(key, out value)) return true;
            }
            value = null;
            return false;
        }

        public bool ContainsKey(string key) => TryGetValue(key, out _);

        public bool Remove(string key)
        {
            bool removed;
            lock (_inner) removed = _inner.Remove(key);
            if (removed) OnValueChanged(key);
            return removed;
        }

        public void Clear()
        {
            lock (_inner) _inner.Clear();
        }

        public ICollection<string> Keys { get { lock (_inner) return _inner.Keys.ToList(); } }
        public ICollection<object> Values { get { lock (_inner) return _inner.Values.ToList(); } }
        public int Count { get { lock (_inner) return _inner.Count; } }
        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) { lock (_inner) return ((ICollection<KeyValuePair<string, object>>)_inner).Contains(item); }
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) { lock (_inner) ((ICollection<KeyValuePair<string, object>>)_inner).CopyTo(array, arrayIndex); }
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { lock (_inner) return _inner.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [ContentProperty("Value")]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }

        internal void Apply(BindableObject target)
        {
            if (Property == null) return;
            object value = Value;
            BindableObject.Slot slot = target.GetSlot(Property, true);
            if (value is DynamicResource dr)
            {
                if (target is Element element) element.SetDynamicResource(Property, dr.Key, true);
                return;
            }
            if (slot.Source == BindableObject.ValueSource.Local || slot.Binding != null || (slot.DynamicKey != null && !slot.DynamicFromStyle)) return;
            if (value is BindingBase binding) { target.SetBinding(Property, binding); return; }
            target.SetValueCore(Property, value, BindableObject.ValueSource.Style, false);
        }

        internal void Unapply(BindableObject target)
        {
            if (Property == null) return;
            BindableObject.Slot slot = target.GetSlot(Property, false);
            if (slot == null) return;
            if (slot.DynamicKey != null && slot.DynamicFromStyle) slot.DynamicKey = null;
            if (slot.Source == BindableObject.ValueSource.Style) target.ClearValue(Property);
        }
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }
        public Style BasedOn { get; set; }
        public string BaseResourceKey { get; set; }
        public IList<Behavior> Behaviors { get; } = new List<Behavior>();

        IEnumerable<Setter> AllSetters()
        {
            var chain = new List<Style>();
            for (Style s = this; s != null && !chain.Contains(s); s = s.BasedOn) chain.Insert(0, s);
            return chain.SelectMany(s => s.Setters);
        }

        internal void Apply(BindableObject target)
        {
            // Only the setters of this style and its BasedOn chain are applied here; unlike
            // Xamarin.Forms, the Behaviors list is never attached to the target and
            // BaseResourceKey is never looked up in resources.
            if (!TargetType.IsInstanceOfType(target))
                System.Diagnostics.Debug.WriteLine($"Style TargetType {TargetType.FullName} is not compatible with element target type {target.GetType()}");
            foreach (Setter setter in AllSetters()) setter.Apply(target);
        }

        internal void Unapply(BindableObject target)
        {
            foreach (Setter setter in AllSetters()) setter.Unapply(target);
        }
    }

    public class On
    {
        public IList<string> Platform { get; set; } = new List<string>();
        public object Value { get; set; }
    }

    [ContentProperty("Platforms")]
    public class OnPlatform<T>
    {
        bool _hasiOS, _hasAndroid, _hasWinPhone, _hasDefault;
        T _iOS, _android, _winPhone, _default;

        public OnPlatform() { Platforms = new List<On>(); }

        public IList<On> Platforms { get; private set; }

        [Obsolete] public T iOS { get => _iOS; set { _hasiOS = true; _iOS = value; } }
        [Obsolete] public T Android { get => _android; set { _hasAndroid = true; _android = value; } }
        [Obsolete] public T WinPhone { get => _winPhone; set { _hasWinPhone = true; _winPhone = value; } }
        public T Default { get => _default; set { _hasDefault = true; _default = value; } }

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            string platform = Device.RuntimePlatform;
            foreach (On on in onPlatform.Platforms)
            {
                if (on?.Platform == null || !on.Platform.Any(p => string.Equals(p?.Trim(), platform, StringComparison.Ordinal))) continue;
                if (BindableObject.TryConvert(on.Value, typeof(T), out object v) && (v is T || v == null)) return (T)v;
                return default(T);
            }
            if (platform == Device.iOS && onPlatform._hasiOS) return onPlatform._iOS;
            if (platform == Device.Android && onPlatform._hasAndroid) return onPlatform._android;
            if (platform == Device.UWP && onPlatform._hasWinPhone) return onPlatform._winPhone;
            return onPlatform._hasDefault ? onPlatform._default : default(T);
        }
    }

    public class OnIdiom<T>
    {
        bool _isPhone, _isTablet, _isDesktop, _isTV, _isWatch, _isDefault;
        T _phone, _tablet, _desktop, _tv, _watch, _default;

        public T Phone { get => _phone; set { _isPhone = true; _phone = value; } }
        public T Tablet { get => _tablet; set { _isTablet = true; _tablet = value; } }
        public T Desktop { get => _desktop; set { _isDesktop = true; _desktop = value; } }
        public T TV { get => _tv; set { _isTV = true; _tv = value; } }
        public T Watch { get => _watch; set { _isWatch = true; _watch = value; } }
        public T Default { get => _default; set { _isDefault = true; _default = value; } }

        public static implicit operator T(OnIdiom<T> onIdiom)
        {
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone: if (onIdiom._isPhone) return onIdiom._phone; break;
                case TargetIdiom.Tablet: if (onIdiom._isTablet) return onIdiom._tablet; break;
                case TargetIdiom.Desktop: if (onIdiom._isDesktop) return onIdiom._desktop; break;
                case TargetIdiom.TV: if (onIdiom._isTV) return onIdiom._tv; break;
                case TargetIdiom.Watch: if (onIdiom._isWatch) return onIdiom._watch; break;
            }
            return onIdiom._isDefault ? onIdiom._default : default(T);
        }
    }

    public class DataTemplate
    {
        public DataTemplate() { }

        public DataTemplate(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            LoadTemplate = () => Activator.CreateInstance(type);
        }

        public DataTemplate(Func<object> loadTemplate)
        {
            LoadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate));
        }

        public Func<object> LoadTemplate { get; set; }

        public IDictionary<BindableProperty, BindingBase> Bindings { get; } = new Dictionary<BindableProperty, BindingBase>();
        public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();

        public void SetBinding(BindableProperty property, BindingBase binding) { Values.Remove(property); Bindings[property] = binding; }
        public void SetValue(BindableProperty property, object value) { Bindings.Remove(property); Values[property] = value; }

        public virtual object CreateContent()
        {
            if (LoadTemplate == null) throw new InvalidOperationException("LoadTemplate should not be null");
            object content = LoadTemplate();
            if (content is BindableObject bindable)
            {
                foreach (var kv in Values) bindable.SetValue(kv.Key, kv.Value);
                foreach (var kv in Bindings) bindable.SetBinding(kv.Key, kv.Value);
            }
            return content;
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            DataTemplate template = OnSelectTemplate(item, container);
            if (template is DataTemplateSelector) throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return template;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);

        public override object CreateContent() => throw new NotSupportedException("DataTemplateSelector can not create content; call SelectTemplate");
    }
}
