// Stands in for Xamarin.Forms's run-time XAML loader (Xamarin.Forms.Xaml): LoadFromXaml finds the embedded .xaml
// of the calling x:Class and builds its element tree onto the already created root instance.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var xaml = XamlResources.Find(callingType);
            if (xaml == null)
            {
                // A class with no embedded .xaml is only written to the debug output here, and the
                // view comes back unchanged; Xamarin.Forms throws a XamlParseException for it
                // instead.
                Debug.WriteLine("XamlLoader: no embedded .xaml with x:Class " + callingType.FullName);
                return view;
            }
            new XamlLoader(view, callingType.Assembly).Load(XDocument.Parse(xaml));
            return view;
        }
    }

    // index of the .xaml manifest resources of an assembly by their root x:Class
    static class XamlResources
    {
        static readonly ConcurrentDictionary<Assembly, Dictionary<string, string>> index = new ConcurrentDictionary<Assembly, Dictionary<string, string>>();

        public static string Find(Type callingType)
        {
            var byClass = index.GetOrAdd(callingType.Assembly, Index);
            string resource;
            if (!byClass.TryGetValue(callingType.FullName, out resource))
                return null;
            using (var reader = new StreamReader(callingType.Assembly.GetManifestResourceStream(resource)))
                return reader.ReadToEnd();
        }

        static Dictionary<string, string> Index(Assembly assembly)
        {
            var byClass = new Dictionary<string, string>();
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)).OrderBy(n => n, StringComparer.Ordinal))
            {
                try
                {
                    using (var reader = XmlReader.Create(assembly.GetManifestResourceStream(name)))
                    {
                        reader.MoveToContent();
                        var cls = reader.GetAttribute("Class", XamlLoader.X2009) ?? reader.GetAttribute("Class", XamlLoader.X2006);
                        if (cls != null && !byClass.ContainsKey(cls))
                            byClass.Add(cls, name);
                    }
                }
                catch (XmlException e)
                {
                    Debug.WriteLine("XamlLoader: cannot read " + name + ": " + e.Message);
                }
            }
            return byClass;
        }
    }

    // builds one XAML tree; a template instance gets its own Scope (name scope + deferred x:Reference work)
    sealed partial class XamlLoader
    {
        internal const string X2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
        internal const string X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        internal const string FormsNs = "http://xamarin.com/schemas/2014/forms";

        // "no value": the property keeps what it had
        internal static readonly object Skip = new object();

        readonly object root;
        readonly Assembly localAssembly;

        sealed class Scope
        {
            public readonly INameScope Names;
            public readonly Scope Parent;
            public readonly List<Action> Deferred = new List<Action>();
            public bool Finishing;
            public Scope(INameScope names, Scope parent) { Names = names; Parent = parent; }
        }

        sealed class Ctx
        {
            public readonly List<object> Stack;     // the XAML ancestors being built, innermost last
            public readonly Scope Scope;
            public Ctx(List<object> stack, Scope scope) { Stack = stack; Scope = scope; }
        }

        sealed class UnresolvedReference : Exception
        {
            public UnresolvedReference(string name) : base("x:Reference " + name + " not found") { }
        }

        internal XamlLoader(object root, Assembly localAssembly)
        {
            this.root = root;
            this.localAssembly = localAssembly;
        }

        internal void Load(XDocument doc)
        {
            INameScope names = null;
            var bindable = root as BindableObject;
            if (bindable != null)
                names = NameScope.GetNameScope(bindable);
            if (names == null)
            {
                names = new NameScope();
                if (bindable != null)
                    NameScope.SetNameScope(bindable, names);
            }
            var scope = new Scope(names, null);
            Fill(doc.Root, root, new Ctx(new List<object>(), scope));
            RunDeferred(scope);
        }

        static void RunDeferred(Scope scope)
        {
            scope.Finishing = true;
            foreach (var action in scope.Deferred)
                action();
            scope.Deferred.Clear();
        }

        static void Log(string message) => Debug.WriteLine("XamlLoader: " + message);

        static bool IsX(string ns) => ns == X2009 || ns == X2006;

        static string XAttr(XElement el, string name) => (string)el.Attribute(XName.Get(name, X2009)) ?? (string)el.Attribute(XName.Get(name, X2006));

        static bool IsPropertyElement(XElement el) => el.Name.LocalName.IndexOf('.') > 0;

        static string Text(XElement el) => string.Concat(el.Nodes().OfType<XText>().Select(t => t.Value)).Trim();

        // applies the attributes and children of el to obj
        void Fill(XElement el, object obj, Ctx ctx)
        {
            ctx.Stack.Add(obj);
            try
            {
                var name = XAttr(el, "Name");
                if (name != null)
                {
                    try { ctx.Scope.Names.RegisterName(name, obj); }
                    catch (Exception e) { Log("x:Name " + name + ": " + e.Message); }
                }

                var children = el.Elements().ToList();
                // resources first, so that StaticResource in the attributes and children finds them
                foreach (var pe in children.Where(c => IsPropertyElement(c) && c.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal)))
                    ApplyPropertyElement(obj, pe, ctx);

                var attributes = el.Attributes().Where(a => !a.IsNamespaceDeclaration && !IsX(a.Name.NamespaceName));
                if (obj is Setter)
                    attributes = attributes.OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1);
                foreach (var a in attributes.ToList())
                {
                    if (obj is Style && a.Name.LocalName == "TargetType")
                        continue;   // given to the constructor
                    ApplyAttribute(obj, a, el, ctx);
                }

                var content = new List<XElement>();
                foreach (var child in children)
                {
                    if (!IsPropertyElement(child))
                        content.Add(child);
                    else if (!child.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal))
                        ApplyPropertyElement(obj, child, ctx);
                }
                if (obj is ResourceDictionary)
                    FillDictionary((ResourceDictionary)obj, content, ctx);
                else if (content.Count > 0)
                    ApplyContent(obj, content, ctx);
                else if (Text(el).Length > 0)
                {
                    var cp = ContentPropertyName(obj.GetType());
                    if (cp != null)
                        SetMember(obj, null, cp, Text(el), el, ctx);
                }
            }
            finally
            {
                ctx.Stack.RemoveAt(ctx.Stack.Count - 1);
            }
        }

        void ApplyAttribute(object obj, XAttribute a, XElement el, Ctx ctx)
        {
            var local = a.Name.LocalName;
            Type owner = null;
            var dot = local.LastIndexOf('.');
            if (dot > 0)
            {
                var ns = a.Name.NamespaceName.Length == 0 ? el.GetDefaultNamespace().NamespaceName : a.Name.NamespaceName;
                owner = ResolveType(ns, local.Substring(0, dot), null, el);
                if (owner == null)
                {
                    Log("unknown type in attribute " + a.Name);
                    return;
                }
                local = local.Substring(dot + 1);
            }
            else if (a.Name.NamespaceName.Length > 0)
            {
                Log("ignored attribute " + a.Name);
                return;
            }
            var stack = ctx.Stack.ToList();
            try
            {
                var value = ProvideValue(a.Value, el, obj, owner, local, ctx);
                SetMember(obj, owner, local, value, el, ctx);
            }
            catch (UnresolvedReference e)
            {
                // An x:Reference that is still unresolved once the tree or template instance is
                // finished is only logged in this stub. In Xamarin.Forms, a name that cannot be
                // found raises a XamlParseException.
                if (ctx.Scope.Finishing)
                    Log(e.Message);
                else   // x:Reference to a name defined later: retry once the tree (or template instance) is built
                    ctx.Scope.Deferred.Add(() => ApplyAttribute(obj, a, el, new Ctx(stack, ctx.Scope)));
            }
        }

        // <Type.Property> children of an element
        void ApplyPropertyElement(object obj, XElement pe, Ctx ctx)
        {
            var local = pe.Name.LocalName;
            var dot = local.LastIndexOf('.');
            var ownerName = local.Substring(0, dot);
            var owner = OwnType(obj.GetType(), ownerName) ?? ResolveType(pe.Name.NamespaceName, ownerName, null, pe);
            var prop = local.Substring(dot + 1);
            if (owner != null && owner.IsInstanceOfType(obj))
                owner = null;   // Type.Property of the element itself or of one of its base types
            else if (owner == null)
            {
                Log("unknown type in property element " + pe.Name);
                return;
            }

            var children = pe.Elements().ToList();
            if (children.Count == 0)
            {
                var text = Text(pe);
                if (text.Length > 0)
                    SetMember(obj, owner, prop, text, pe, ctx);
                return;
            }
            if (owner == null)
            {
                var current = CurrentValue(obj, prop);
                if (current is ResourceDictionary && children.All(c => ResolveElementType(c) != typeof(ResourceDictionary)))
                {
                    ctx.Stack.Add(current);
                    try { FillDictionary((ResourceDictionary)current, children, ctx); }
                    finally { ctx.Stack.RemoveAt(ctx.Stack.Count - 1); }
                    return;
                }
            }
            var values = children.Select(c => BuildValue(c, ctx)).Where(v => v != Skip).ToList();
            if (owner != null)
            {
                if (values.Count > 0)
                    SetMember(obj, owner, prop, values[0], pe, ctx);
                return;
            }
            SetOrAdd(obj, prop, values, pe, ctx);
        }

        // <OnIdiom.Phone> inside an OnIdiom<T>: the element's own (generic) type or one of its bases, by name
        static Type OwnType(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.Name.Substring(0, t.Name.IndexOf('`')) == name)
                    return t;
            return null;
        }

        // implicit content: the [ContentProperty] of the element
        void ApplyContent(object obj, List<XElement> content, Ctx ctx)
        {
            var cp = ContentPropertyName(obj.GetType());
            if (cp == null)
            {
                Log(obj.GetType().FullName + " has no content property");
                return;
            }
            var values = content.Select(c => BuildValue(c, ctx)).Where(v => v != Skip).ToList();
            SetOrAdd(obj, cp, values, content[0].Parent, ctx);
        }

        void FillDictionary(ResourceDictionary rd, List<XElement> content, Ctx ctx)
        {
            foreach (var child in content)
            {
                var key = XAttr(child, "Key");
                var value = BuildValue(child, ctx);
                if (value == Skip)
                    continue;
                if (key == null && value is Style)
                    key = ((Style)value).TargetType.FullName;   // implicit style
                if (key == null)
                {
                    Log("resource without x:Key: " + child.Name);
                    continue;
                }
                rd[key] = value;
            }
        }

        // a single value that fits the property is set; otherwise the values are added to the collection the property holds
        void SetOrAdd(object obj, string prop, List<object> values, XElement el, Ctx ctx)
        {
            if (values.Count == 0)
                return;
            var type = MemberType(obj.GetType(), prop);
            object converted;
            if (values.Count == 1 && type != null && ConvertValue(values[0], type, el, out converted))
            {
                SetMember(obj, null, prop, values[0], el, ctx);
                Adopt(obj, values[0]);
                return;
            }
            var collection = CurrentValue(obj, prop);
            if (collection == null)
            {
                Log("cannot set " + obj.GetType().FullName + "." + prop);
                return;
            }
            foreach (var value in values)
                if (AddTo(collection, value, el))
                    Adopt(obj, value);
        }

        static void Adopt(object parent, object child)
        {
            var element = child as Element;
            if (element != null && element.Parent == null && parent is Element && !ReferenceEquals(parent, child))
                element.Parent = (Element)parent;
        }

        bool AddTo(object collection, object value, XElement el)
        {
            try
            {
                var add = collection.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);
                if (add == null)
                    add = collection.GetType().GetInterfaces()
                        .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>))
                        .Select(i => i.GetMethod("Add")).FirstOrDefault();
                if (add != null)
                {
                    object item;
                    if (!ConvertValue(value, add.GetParameters()[0].ParameterType, el, out item))
                    {
                        Log("cannot add a " + value?.GetType().Name + " to " + collection.GetType().Name);
                        return false;
                    }
                    add.Invoke(collection, new[] { item });
                    return true;
                }
                var list = collection as IList;
                if (list != null)
                {
                    list.Add(value);
                    return true;
                }
                Log(collection.GetType().FullName + " is not a collection");
            }
            catch (Exception e)
            {
                Log("add to " + collection.GetType().Name + ": " + (e.InnerException ?? e).Message);
            }
            return false;
        }

        // builds the object of an element (not the root)
        object BuildValue(XElement el, Ctx ctx)
        {
            if (IsX(el.Name.NamespaceName) && el.Name.LocalName == "Null")
                return null;
            var type = ResolveElementType(el);
            if (type == null)
            {
                // An element whose type cannot be resolved is logged here and left out of its
                // parent as Skip, and the load goes on. Xamarin.Forms throws a XamlParseException
                // for a type that is not found in its xmlns.
                Log("unknown element type " + el.Name);
                return Skip;
            }
            if (type == typeof(DataTemplate))
                return MakeTemplate(el, ctx);

            var text = Text(el);
            if (!el.HasElements && text.Length > 0 && ContentPropertyName(type) == null)
            {
                object value;
                if (ConvertValue(text, type, el, out value))
                    return value;
                Log("cannot convert '" + text + "' to " + type.Name);
                return Skip;
            }

            var obj = Create(type, el);
            if (obj == null)
                return Skip;
            Fill(el, obj, ctx);

            if (obj is On)
                return obj;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(OnPlatform<>))
            {
                // <On Platform=".." Value=".."/>: the values are of the OnPlatform's type argument
                var t = type.GetGenericArguments()[0];
                foreach (var on in ((IEnumerable)type.GetProperty("Platforms").GetValue(obj)).OfType<On>())
                {
                    object v;
                    if (on.Value is string && ConvertValue(on.Value, t, el, out v))
                        on.Value = v;
                }
            }
            var extension = obj as IMarkupExtension;
            if (extension == null)
                return obj;
            try { return extension.ProvideValue(new ServiceProvider(obj, null, root, ctx.Scope)); }
            catch (Exception e)
            {
                // An exception from a markup extension's ProvideValue is caught and logged in this
                // stub, and the property keeps its value. Xamarin.Forms lets the failure end the
                // load.
                Log(type.Name + ".ProvideValue: " + e);
                return Skip;
            }
        }

        object Create(Type type, XElement el)
        {
            try
            {
                if (type == typeof(Style))
                {
                    var target = el.Attribute("TargetType");
                    var targetType = target == null ? null : ResolveTypeName(target.Value, el);
                    return new Style(targetType ?? typeof(BindableObject));
                }
                return Activator.CreateInstance(type, true);
            }
            catch (Exception e)
            {
                Log("cannot create " + type.FullName + ": " + (e is TargetInvocationException ? e.InnerException : e));
                return null;
            }
        }

        // each CreateContent() builds the subtree anew, with its own name scope
        DataTemplate MakeTemplate(XElement el, Ctx ctx)
        {
            var content = el.Elements().FirstOrDefault(c => !IsPropertyElement(c));
            var stack = ctx.Stack.ToList();
            var parentScope = ctx.Scope;
            return new DataTemplate(() =>
            {
                if (content == null)
                    return null;
                var names = new NameScope();
                var scope = new Scope(names, parentScope);
                var value = BuildValue(content, new Ctx(new List<object>(stack), scope));
                if (value is BindableObject)
                    NameScope.SetNameScope((BindableObject)value, names);
                RunDeferred(scope);
                return value == Skip ? null : value;
            });
        }

        // sets a (possibly attached) property or hooks an event
        void SetMember(object target, Type owner, string name, object value, XElement el, Ctx ctx)
        {
            if (value == Skip)
                return;
            var type = target.GetType();
            var setter = target as Setter;
            if (setter != null && owner == null)
            {
                if (name == "Property" && value is string)
                {
                    var style = ctx.Stack.OfType<Style>().LastOrDefault();
                    var bp = style == null ? null : FindBindableProperty(style.TargetType, (string)value);
                    if (bp == null)
                        Log("Setter: no property " + value + " on " + style?.TargetType);
                    setter.Property = bp;
                    return;
                }
                if (name == "Value" && setter.Property != null && !(value is DynamicResource) && !(value is BindingBase))
                {
                    object v;
                    if (ConvertValue(value, setter.Property.ReturnType, el, out v))
                        setter.Value = v;
                    else
                        Log("Setter " + setter.Property.PropertyName + ": cannot convert " + value);
                    return;
                }
            }

            var attached = owner != null;
            var property = FindBindableProperty(attached ? owner : type, name);
            var bindable = target as BindableObject;
            if (property != null && bindable != null)
            {
                ApplyToBindableProperty(bindable, property, value, el);
                return;
            }
            if (attached)
            {
                Log("no attached property " + owner.Name + "." + name + " for " + type.Name);
                return;
            }

            var evt = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            if (evt != null)
            {
                if (value is string)
                    HookEvent(target, evt, (string)value);
                else
                    Log("event " + name + " needs a method name");
                return;
            }

            var pi = FindProperty(type, name);
            if (pi == null)
            {
                // Setting a property that does not exist is only logged here. Xamarin.Forms
                // reports it as a XamlParseException.
                Log("no property " + name + " on " + type.FullName);
                return;
            }
            var set = pi.GetSetMethod();
            if (set == null)
            {
                Log("property " + type.Name + "." + name + " is read-only");
                return;
            }
            object converted;
            if (!ConvertValue(value, pi.PropertyType, el, out converted))
            {
                Log("cannot convert " + (value == null ? "null" : "'" + value + "'") + " to " + pi.PropertyType.Name + " for " + type.Name + "." + name);
                return;
            }
            try { set.Invoke(target, new[] { converted }); }
            catch (TargetInvocationException e) { Log(type.Name + "." + name + ": " + e.InnerException); }
        }

        void ApplyToBindableProperty(BindableObject target, BindableProperty property, object value, XElement el)
        {
            try
            {
                if (value is BindingBase)
                {
                    target.SetBinding(property, (BindingBase)value);
                    return;
                }
                if (value is DynamicResource)
                {
                    var element = target as Element;
                    if (element != null)
                        element.SetDynamicResource(property, ((DynamicResource)value).Key);
                    else
                        Log("DynamicResource on a non-element " + target.GetType().Name);
                    return;
                }
                object converted;
                if (ConvertValue(value, property.ReturnType, el, out converted))
                    target.SetValue(property, converted);
                else
                    Log("cannot convert " + (value == null ? "null" : "'" + value + "' (" + value.GetType().Name + ")") + " to " + property.ReturnType.Name + " for " + target.GetType().Name + "." + property.PropertyName);
            }
            catch (Exception e)
            {
                Log(target.GetType().Name + "." + property.PropertyName + ": " + e);
            }
        }

        // handlers are methods of the x:Class instance, public or not, also from inside templates
        void HookEvent(object target, EventInfo evt, string methodName)
        {
            var invoke = evt.EventHandlerType.GetMethod("Invoke");
            for (var t = root.GetType(); t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == methodName))
                {
                    if (m.GetParameters().Length != invoke.GetParameters().Length)
                        continue;
                    var handler = Delegate.CreateDelegate(evt.EventHandlerType, root, m, false);
                    if (handler != null)
                    {
                        try { evt.AddEventHandler(target, handler); }
                        catch (TargetInvocationException e) { Log(evt.Name + ": " + e.InnerException); }
                        return;
                    }
                }
            }
            Log("no handler " + methodName + " on " + root.GetType().FullName + " for " + evt.Name);
        }

        // the static field <Name>Property, looked up from the most derived type (a `new` BP hides the base one)
        internal static BindableProperty FindBindableProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var field = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (field != null && typeof(BindableProperty).IsAssignableFrom(field.FieldType))
                    return (BindableProperty)field.GetValue(null);
            }
            return null;
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (pi != null && pi.GetIndexParameters().Length == 0)
                    return pi;
            }
            return null;
        }

        static Type MemberType(Type type, string name)
        {
            var bp = FindBindableProperty(type, name);
            if (bp != null)
                return bp.ReturnType;
            return FindProperty(type, name)?.PropertyType;
        }

        static object CurrentValue(object obj, string name)
        {
            try
            {
                var pi = FindProperty(obj.GetType(), name);
                if (pi != null && pi.GetGetMethod() != null)
                    return pi.GetValue(obj);
                var bp = FindBindableProperty(obj.GetType(), name);
                if (bp != null && obj is BindableObject)
                    return ((BindableObject)obj).GetValue(bp);
            }
            catch (Exception e)
            {
                Log(obj.GetType().Name + "." + name + ": " + (e.InnerException ?? e).Message);
            }
            return null;
        }

        internal static string ContentPropertyName(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var cp = t.GetCustomAttributes(typeof(ContentPropertyAttribute), false).OfType<ContentPropertyAttribute>().FirstOrDefault();
                if (cp != null)
                    return cp.Name;
            }
            return null;
        }

        // what a markup extension may ask of its IServiceProvider
        sealed class ServiceProvider : IServiceProvider, IProvideValueTarget, IRootObjectProvider, IReferenceProvider
        {
            readonly Scope scope;

            public ServiceProvider(object targetObject, object targetProperty, object rootObject, Scope scope)
            {
                TargetObject = targetObject;
                TargetProperty = targetProperty;
                RootObject = rootObject;
                this.scope = scope;
            }

            public object TargetObject { get; }
            public object TargetProperty { get; }
            public object RootObject { get; }

            public object FindByName(string name)
            {
                for (var s = scope; s != null; s = s.Parent)
                {
                    var found = s.Names.FindByName(name);
                    if (found != null)
                        return found;
                }
                return null;
            }

            public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
        }
    }
}
