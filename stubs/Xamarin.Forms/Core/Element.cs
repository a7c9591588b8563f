// Stand-in for Xamarin.Forms (not served by NuGet here): the element tree (Parent, logical children, BindingContext inheritance), name scopes and dynamic resources.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// Keeps an element tree and its dynamic resources. AddLogicalChild and RemoveLogicalChild
    /// update a locked child list, then set Parent. The Parent setter re-inherits the
    /// BindingContext, unless the element has a BindingContext binding or a local context, and
    /// re-resolves dynamic resources. After that, added and removed events climb through every
    /// ancestor. TryGetResource searches this element and its parents, then the Application.
    /// DynamicResources holds weak references to each element that has a dynamic key, and Changed
    /// re-applies only the matching slots on elements that are still alive.
    /// </summary>
    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element) { Element = element ?? throw new ArgumentNullException(nameof(element)); }
        public Element Element { get; }
    }

    public abstract partial class Element : BindableObject
    {
        public static readonly BindableProperty AutomationIdProperty = BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element), null);
        public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element), null);

        readonly List<Element> _children = new List<Element>();
        Element _parent;
        string _styleId;

        public string AutomationId { get => (string)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }
        public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
        public string StyleId { get => _styleId; set { if (_styleId == value) return; _styleId = value; OnPropertyChanged(); } }
        public Guid Id { get; } = Guid.NewGuid();

        public event EventHandler<ElementEventArgs> ChildAdded;
        public event EventHandler<ElementEventArgs> ChildRemoved;
        public event EventHandler<ElementEventArgs> DescendantAdded;
        public event EventHandler<ElementEventArgs> DescendantRemoved;

        public Element Parent
        {
            get => _parent;
            set
            {
                if (ReferenceEquals(_parent, value)) return;
                OnPropertyChanging();
                _parent = value;
                if (GetBinding(BindingContextProperty) is BindingBase bcBinding) bcBinding.ContextChanged();
                else if (!BindingContextIsLocal) SetInheritedBindingContext(this, value?.BindingContext);
                if (value != null && DynamicResources.Any) RefreshDynamicResources();
                OnParentSet();
                OnPropertyChanged();
            }
        }

        public Element RealParent => _parent;

        public ReadOnlyCollection<Element> LogicalChildren
        {
            get { lock (_children) return new ReadOnlyCollection<Element>(_children.ToList()); }
        }

        protected virtual void OnParentSet() { }

        protected virtual void OnChildAdded(Element child)
        {
            child.Parent = this;
            ChildAdded?.Invoke(this, new ElementEventArgs(child));
            OnDescendantAdded(child);
        }

        protected virtual void OnChildRemoved(Element child)
        {
            child.Parent = null;
            ChildRemoved?.Invoke(this, new ElementEventArgs(child));
            OnDescendantRemoved(child);
        }

        void OnDescendantAdded(Element child)
        {
            DescendantAdded?.Invoke(this, new ElementEventArgs(child));
            _parent?.OnDescendantAdded(child);
        }

        void OnDescendantRemoved(Element child)
        {
            DescendantRemoved?.Invoke(this, new ElementEventArgs(child));
            _parent?.OnDescendantRemoved(child);
        }

        /// <summary>Adds an element to the logical children: Parent is set, the BindingContext is inherited.</summary>
        internal void AddLogicalChild(Element child)
        {
            if (child == null) return;
            lock (_children)
            {
                if (_children.Contains(child)) return;
                _children.Add(child);
            }
            OnChildAdded(child);
        }

        internal void RemoveLogicalChild(Element child)
        {
            if (child == null) return;
            bool removed;
            lock (_children) removed = _children.Remove(child);
            if (removed) OnChildRemoved(child);
        }

        /// <summary>Bindable objects that take this element's BindingContext but are not elements (row definitions, behaviors...).</summary>
        internal virtual IEnumerable<BindableObject> BindingContextInheritors() => Enumerable.Empty<BindableObject>();

        internal override object GetContextForBinding(BindableProperty property)
            => ReferenceEquals(property, BindingContextProperty) ? _parent?.BindingContext : BindingContext;

        protected override void OnBindingContextChanged()
        {
            object context = BindingContext;
            foreach (Element child in LogicalChildren) PropagateContext(child, context);
            foreach (BindableObject other in BindingContextInheritors()) PropagateContext(other, context);
            base.OnBindingContextChanged();
        }

        static void PropagateContext(BindableObject child, object context)
        {
            if (child.GetBinding(BindingContextProperty) is BindingBase b) b.ContextChanged();
            else SetInheritedBindingContext(child, context);
        }

        /// <summary>
        /// The nearest element, from this one upward, that has a name scope gives the answer, even
        /// when that answer is null. If no scope is found, this stub returns null, unlike
        /// Xamarin.Forms, which throws InvalidOperationException.
        /// </summary>
        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e._parent)
            {
                INameScope scope = NameScope.GetNameScope(e);
                if (scope != null) return scope.FindByName(name);
            }
            return null;
        }

        public IEnumerable<Element> Descendants()
        {
            var queue = new Queue<Element>(LogicalChildren);
            while (queue.Count > 0)
            {
                Element e = queue.Dequeue();
                yield return e;
                foreach (Element c in e.LogicalChildren) queue.Enqueue(c);
            }
        }

        // ------------------------------------------------------------------ resources

        /// <summary>Own resources only (not created on demand).</summary>
        internal virtual ResourceDictionary ResourcesIfAny => null;

        /// <summary>Looks the key up in this element's and its parents' Resources, then in Application.Current.Resources.</summary>
        public bool TryGetResource(string key, out object value)
        {
            bool sawApplication = false;
            for (Element e = this; e != null; e = e._parent)
            {
                if (e is Application) sawApplication = true;
                ResourceDictionary rd = e.ResourcesIfAny;
                if (rd != null && rd.TryGetValue(key, out value)) return true;
            }
            Application app = Application.Current;
            if (!sawApplication && app?.ResourcesIfAny != null && app.ResourcesIfAny.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        public void SetDynamicResource(BindableProperty property, string key) => SetDynamicResource(property, key, false);

        internal void SetDynamicResource(BindableProperty property, string key, bool fromStyle)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException(nameof(key));
            Slot slot = GetSlot(property, true);
            if (fromStyle && (slot.Source == ValueSource.Local || slot.Binding != null || (slot.DynamicKey != null && !slot.DynamicFromStyle))) return;
            RemoveBinding(property);
            slot.DynamicKey = key;
            slot.DynamicFromStyle = fromStyle;
            DynamicResources.Register(this, key);
            ApplyDynamic(slot);
        }

        public void RemoveDynamicResource(BindableProperty property)
        {
            Slot slot = GetSlot(property, false);
            if (slot != null) slot.DynamicKey = null;
        }

        void ApplyDynamic(Slot slot)
        {
            string key = slot.DynamicKey;
            if (key != null && TryGetResource(key, out object value))
                SetValueFromDynamic(slot.Property, value, slot.DynamicFromStyle ? ValueSource.Style : ValueSource.Local);
        }

        /// <summary>Re-resolves this element's dynamic resources (and its descendants').</summary>
        internal void RefreshDynamicResources(string key = null)
        {
            foreach (Slot slot in SlotsSnapshot())
                if (slot.DynamicKey != null && (key == null || slot.DynamicKey == key)) ApplyDynamic(slot);
            foreach (Element child in LogicalChildren) child.RefreshDynamicResources(key);
        }

        internal void RefreshOwnDynamicResources(string key)
        {
            foreach (Slot slot in SlotsSnapshot())
                if (slot.DynamicKey != null && (key == null || slot.DynamicKey == key)) ApplyDynamic(slot);
        }
    }

    /// <summary>Elements that hold dynamic resources, so a changed resource value reaches them.</summary>
    static class DynamicResources
    {
        static readonly List<WeakReference<Element>> s_elements = new List<WeakReference<Element>>();
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Element, object> s_table = new System.Runtime.CompilerServices.ConditionalWeakTable<Element, object>();
        static readonly HashSet<string> s_keys = new HashSet<string>();

        internal static bool Any { get { lock (s_elements) return s_elements.Count > 0; } }

        internal static void Register(Element element, string key)
        {
            lock (s_elements)
            {
                s_keys.Add(key);
                if (s_table.TryGetValue(element, out _)) return;
                s_table.Add(element, null);
                s_elements.Add(new WeakReference<Element>(element));
            }
        }

        internal static void Changed(string key)
        {
            List<Element> alive = new List<Element>();
            lock (s_elements)
            {
                if (key != null && !s_keys.Contains(key)) return;
                s_elements.RemoveAll(w => !w.TryGetTarget(out _));
                foreach (var w in s_elements) if (w.TryGetTarget(out Element e)) alive.Add(e);
            }
            foreach (Element e in alive) e.RefreshOwnDynamicResources(key);
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            object found = element.FindByName(name);
            return found is T t ? t : default(T);
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
        void UnregisterName(string name);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);

        readonly Dictionary<string, object> _names = new Dictionary<string, object>();

        public object FindByName(string name)
        {
            lock (_names) return name != null && _names.TryGetValue(name, out object o) ? o : null;
        }

        public void RegisterName(string name, object scopedElement)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("name must be set", nameof(name));
            lock (_names)
            {
                if (_names.ContainsKey(name)) throw new ArgumentException($"An element with the key '{name}' already exists in NameScope", nameof(name));
                _names[name] = scopedElement;
            }
        }

        public void UnregisterName(string name)
        {
            lock (_names) _names.Remove(name);
        }

        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);

        public static void SetNameScope(BindableObject bindable, INameScope value)
        {
            if (bindable.GetValue(NameScopeProperty) == null) bindable.SetValue(NameScopeProperty, value);
        }
    }

    public class DynamicResource
    {
        public DynamicResource(string key) { Key = key; }
        public string Key { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public PreserveAttribute() { }
        public PreserveAttribute(bool allMembers, bool conditional) { AllMembers = allMembers; Conditional = conditional; }
        public bool AllMembers;
        public bool Conditional;
    }
}
