// Stands in for Xamarin.Forms's XAML type resolution (xmlns -> CLR type) and its type converters, which the loader
// shares with SetValue (BindableObject.TryConvert: Color, Thickness, LayoutOptions, GridLength, Keyboard, ...).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    sealed partial class XamlLoader
    {
        static readonly ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>();

        static readonly Dictionary<string, Type> xamlTypes = new Dictionary<string, Type>
        {
            { "Object", typeof(object) }, { "String", typeof(string) }, { "Boolean", typeof(bool) }, { "Char", typeof(char) },
            { "Byte", typeof(byte) }, { "Int16", typeof(short) }, { "Int32", typeof(int) }, { "Int64", typeof(long) },
            { "Single", typeof(float) }, { "Double", typeof(double) }, { "Decimal", typeof(decimal) },
            { "TimeSpan", typeof(TimeSpan) }, { "DateTime", typeof(DateTime) }, { "Uri", typeof(Uri) },
        };

        Type ResolveElementType(XElement el)
        {
            if (IsPropertyElement(el))
                return null;
            return ResolveType(el.Name.NamespaceName, el.Name.LocalName, XAttr(el, "TypeArguments"), el);
        }

        // "prefix:Name" or "Name" (default xmlns)
        Type ResolveTypeName(string prefixed, XElement el)
        {
            prefixed = prefixed.Trim();
            var colon = prefixed.IndexOf(':');
            var ns = colon < 0 ? el.GetDefaultNamespace() : el.GetNamespaceOfPrefix(prefixed.Substring(0, colon));
            return ns == null ? null : ResolveType(ns.NamespaceName, prefixed.Substring(colon + 1), null, el);
        }

        Type ResolveType(string xmlns, string name, string typeArguments, XElement el)
        {
            Type[] args = null;
            if (!string.IsNullOrEmpty(typeArguments))
            {
                args = typeArguments.Split(',').Select(a => ResolveTypeName(a, el)).ToArray();
                if (args.Any(a => a == null))
                    return null;
                name += "`" + args.Length;
            }
            var type = types.GetOrAdd(localAssembly.FullName + "|" + xmlns + "|" + name, _ => FindType(xmlns, name));
            return type == null || args == null ? type : type.MakeGenericType(args);
        }

        Type FindType(string xmlns, string name)
        {
            if (IsX(xmlns))
            {
                Type t;
                return xamlTypes.TryGetValue(name, out t) ? t : null;
            }
            string[] namespaces;
            Assembly assembly = null;
            if (xmlns == FormsNs)
            {
                namespaces = new[] { "Xamarin.Forms", "Xamarin.Forms.Xaml" };
                assembly = typeof(Element).Assembly;
            }
            else if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string assemblyName = null;
                var parts = xmlns.Substring("clr-namespace:".Length).Split(';');
                foreach (var part in parts.Skip(1))
                    if (part.Trim().StartsWith("assembly=", StringComparison.Ordinal))
                        assemblyName = part.Trim().Substring("assembly=".Length).Trim();
                namespaces = new[] { parts[0].Trim() };
                if (assemblyName == null)
                    assembly = localAssembly;
                else
                {
                    assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
                    if (assembly == null)
                        try { assembly = Assembly.Load(new AssemblyName(assemblyName)); }
                        catch (Exception) { }
                }
            }
            else
                return null;
            foreach (var ns in namespaces)
            {
                var type = assembly?.GetType(ns + "." + name);
                if (type != null)
                    return type;
            }
            // the type may live in another assembly than the xmlns says (stand-ins)
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var ns in namespaces)
                {
                    var type = a.GetType(ns + "." + name);
                    if (type != null)
                        return type;
                }
            return null;
        }

        // converts a XAML value (string or object) to the type of the property it is given to
        bool ConvertValue(object value, Type target, XElement el, out object result)
        {
            result = value;
            if (target == null || target == typeof(object))
                return true;
            if (value == null)
                return !target.IsValueType || Nullable.GetUnderlyingType(target) != null;
            if (target.IsInstanceOfType(value))
                return true;
            if (value is string)
                return ConvertString((string)value, target, el, out result);
            return BindableObject.TryConvert(value, target, out result);
        }

        // strings go through the same converters as SetValue (BindableObject.TryConvert); XAML adds prefixed type names
        // and the public static members of the target type (e.g. a project's named instances)
        bool ConvertString(string s, Type target, XElement el, out object result)
        {
            if (target == typeof(Type))
            {
                result = ResolveTypeName(s, el);
                return result != null;
            }
            if (BindableObject.TryConvert(s, target, out result))
                return true;
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy;
            var field = target.GetField(s.Trim(), flags);
            if (field != null && target.IsAssignableFrom(field.FieldType))
                result = field.GetValue(null);
            var pi = field == null ? target.GetProperty(s.Trim(), flags) : null;
            if (pi != null && target.IsAssignableFrom(pi.PropertyType) && pi.GetIndexParameters().Length == 0)
                result = pi.GetValue(null);
            return result != null;
        }
    }
}
