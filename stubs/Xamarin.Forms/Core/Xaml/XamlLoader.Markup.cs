// Stands in for Xamarin.Forms's XAML markup extensions ({Binding}, {StaticResource}, {DynamicResource}, {x:Static},
// {x:Type}, {x:Reference}, {OnPlatform}, {OnIdiom} and IMarkupExtension types) as the run-time loader reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    sealed partial class XamlLoader
    {
        // {Name positional, Key=Value, Key={Nested}, Key='quoted'}
        sealed class Markup
        {
            public string Name;
            public readonly List<KeyValuePair<string, object>> Args = new List<KeyValuePair<string, object>>();   // value: string or Markup

            public object Arg(string key, bool orPositional = false)
            {
                foreach (var a in Args)
                    if (a.Key == key || (orPositional && a.Key == null))
                        return a.Value;
                return null;
            }
        }

        // an attribute value: literal text, "{}literal" or a markup extension
        object ProvideValue(string text, XElement el, object target, Type owner, string property, Ctx ctx)
        {
            if (!text.StartsWith("{", StringComparison.Ordinal))
                return text;
            if (text.StartsWith("{}", StringComparison.Ordinal))
                return text.Substring(2);
            Markup markup;
            try
            {
                var i = 0;
                markup = ParseMarkup(text, ref i);
            }
            catch (Exception e)
            {
                Log("bad markup " + text + ": " + e.Message);
                // Markup that fails to parse is logged here and gives Skip, whereas Xamarin.Forms
                // throws a XamlParseException and the load stops.
                return Skip;
            }
            return Evaluate(markup, el, target, owner, property, ctx);
        }

        static Markup ParseMarkup(string s, ref int i)
        {
            if (s[i] != '{')
                throw new FormatException("'{' expected at " + i);
            i++;
            SkipSpace(s, ref i);
            var start = i;
            while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != ',' && s[i] != '}')
                i++;
            var markup = new Markup { Name = s.Substring(start, i - start) };
            while (true)
            {
                SkipSpace(s, ref i);
                if (i >= s.Length)
                    throw new FormatException("'}' expected");
                if (s[i] == '}')
                {
                    i++;
                    return markup;
                }
                if (s[i] == ',')
                {
                    i++;
                    continue;
                }
                string key = null;
                var j = i;
                while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '.' || s[j] == ':'))
                    j++;
                var k = j;
                SkipSpace(s, ref k);
                if (j > i && k < s.Length && s[k] == '=')
                {
                    key = s.Substring(i, j - i);
                    i = k + 1;
                    SkipSpace(s, ref i);
                }
                markup.Args.Add(new KeyValuePair<string, object>(key, ParseArgValue(s, ref i)));
            }
        }

        static object ParseArgValue(string s, ref int i)
        {
            if (i < s.Length && s[i] == '{' && !(i + 1 < s.Length && (s[i + 1] == '}' || char.IsDigit(s[i + 1]))))
                return ParseMarkup(s, ref i);
            if (i < s.Length && (s[i] == '\'' || s[i] == '"'))
            {
                var quote = s[i++];
                var sb = new StringBuilder();
                while (i < s.Length && s[i] != quote)
                {
                    if (s[i] == '\\' && i + 1 < s.Length)
                        i++;
                    sb.Append(s[i++]);
                }
                i++;
                return sb.ToString();
            }
            var raw = new StringBuilder();
            if (s.Length > i + 1 && s[i] == '{' && s[i + 1] == '}')
                i += 2;
            var depth = 0;
            while (i < s.Length)
            {
                var c = s[i];
                if (c == '{')
                    depth++;
                else if (c == '}')
                {
                    if (depth == 0)
                        break;
                    depth--;
                }
                else if (c == ',' && depth == 0)
                    break;
                else if (c == '\\' && i + 1 < s.Length)
                    c = s[++i];
                raw.Append(c);
                i++;
            }
            return raw.ToString().Trim();
        }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
                i++;
        }

        object ArgValue(Markup m, string key, XElement el, Ctx ctx, bool orPositional = false)
        {
            var v = m.Arg(key, orPositional);
            var nested = v as Markup;
            return nested != null ? Evaluate(nested, el, null, null, null, ctx) : v;
        }

        object Evaluate(Markup m, XElement el, object target, Type owner, string property, Ctx ctx)
        {
            var colon = m.Name.IndexOf(':');
            var ns = colon < 0 ? el.GetDefaultNamespace() : el.GetNamespaceOfPrefix(m.Name.Substring(0, colon));
            var name = m.Name.Substring(colon + 1);
            if (ns == null)
            {
                Log("unknown prefix in {" + m.Name + "}");
                return Skip;
            }
            if (IsX(ns.NamespaceName))
            {
                switch (name)
                {
                    case "Null":
                    case "NullExtension":
                        return null;
                    case "Type":
                    case "TypeExtension":
                        {
                            var typeName = ArgValue(m, "TypeName", el, ctx, true) as string;
                            var type = typeName == null ? null : ResolveTypeName(typeName, el);
                            // An unknown type in {x:Type} is logged and gives Skip in this stub,
                            // whereas Xamarin.Forms throws a XamlParseException.
                            if (type == null)
                                Log("x:Type: unknown type " + typeName);
                            return type ?? Skip;
                        }
                    case "Static":
                    case "StaticExtension":
                        return StaticMember(ArgValue(m, "Member", el, ctx, true) as string, el);
                    case "Reference":
                    case "ReferenceExtension":
                        return Reference(ArgValue(m, "Name", el, ctx, true) as string, ctx);
                }
            }
            else if (ns.NamespaceName == FormsNs)
            {
                switch (name)
                {
                    case "Binding":
                    case "BindingExtension":
                        return MakeBinding(m, el, ctx);
                    case "StaticResource":
                    case "StaticResourceExtension":
                        return FindResource(ArgValue(m, "Key", el, ctx, true) as string, ctx);
                    case "DynamicResource":
                    case "DynamicResourceExtension":
                        return new DynamicResource(ArgValue(m, "Key", el, ctx, true) as string);
                    case "OnPlatform":
                    case "OnPlatformExtension":
                        return ArgForName(m, Device.RuntimePlatform, el, ctx);
                    case "OnIdiom":
                    case "OnIdiomExtension":
                        return ArgForName(m, Device.Idiom.ToString(), el, ctx);
                }
            }

            var extensionType = ResolveType(ns.NamespaceName, name + "Extension", null, el) ?? ResolveType(ns.NamespaceName, name, null, el);
            if (extensionType == null)
            {
                Log("unknown markup extension {" + m.Name + "}");
                return Skip;
            }
            // an IMarkupExtension gives its value; any other type used in {} is just created (e.g. a converter)
            var obj = Create(extensionType, el);
            if (obj == null)
                return Skip;
            var inner = new Ctx(ctx.Stack, ctx.Scope);
            foreach (var a in m.Args)
            {
                var memberName = a.Key ?? ContentPropertyName(extensionType);
                if (memberName == null)
                {
                    Log("{" + m.Name + "} has no content property for " + a.Value);
                    continue;
                }
                var nested = a.Value as Markup;
                SetMember(obj, null, memberName, nested != null ? Evaluate(nested, el, obj, null, memberName, inner) : a.Value, el, inner);
            }
            var extension = obj as IMarkupExtension;
            if (extension == null)
                return obj;
            object targetProperty = null;
            if (target != null && property != null)
                targetProperty = (object)FindBindableProperty(owner ?? target.GetType(), property) ?? FindProperty(target.GetType(), property);
            try
            {
                return extension.ProvideValue(new ServiceProvider(target, targetProperty, root, ctx.Scope));
            }
            catch (Exception e)
            {
                // An exception thrown by an extension's ProvideValue is logged and turned into
                // Skip here, whereas in Xamarin.Forms it propagates and the load fails.
                Log("{" + m.Name + "}: " + e);
                return Skip;
            }
        }

        Binding MakeBinding(Markup m, XElement el, Ctx ctx)
        {
            var path = ArgValue(m, "Path", el, ctx, true) as string;
            var mode = BindingMode.Default;
            var modeText = ArgValue(m, "Mode", el, ctx) as string;
            if (modeText != null && !Enum.TryParse(modeText, true, out mode))
                Log("unknown binding mode " + modeText);
            var converter = ArgValue(m, "Converter", el, ctx);
            if (converter == Skip || (converter != null && !(converter is IValueConverter)))
            {
                Log("Converter " + converter + " is not an IValueConverter");
                converter = null;
            }
            var parameter = ArgValue(m, "ConverterParameter", el, ctx);
            var source = ArgValue(m, "Source", el, ctx);
            return new Binding(string.IsNullOrEmpty(path) ? "." : path, mode, (IValueConverter)converter,
                parameter == Skip ? null : parameter, ArgValue(m, "StringFormat", el, ctx) as string, source == Skip ? null : source);
        }

        // {OnPlatform iOS=.., Android=.., Default=..} / {OnIdiom Phone=.., Tablet=..}
        object ArgForName(Markup m, string name, XElement el, Ctx ctx)
        {
            foreach (var a in m.Args)
                if (a.Key != null && string.Equals(a.Key, name, StringComparison.OrdinalIgnoreCase))
                    return a.Value is Markup ? Evaluate((Markup)a.Value, el, null, null, null, ctx) : a.Value;
            var fallback = m.Args.FirstOrDefault(a => a.Key == "Default" || a.Key == null);
            if (fallback.Value != null)
                return fallback.Value is Markup ? Evaluate((Markup)fallback.Value, el, null, null, null, ctx) : fallback.Value;
            return Skip;
        }

        // XAML ancestors' Resources (with MergedWith), then the root's parents and the Application
        object FindResource(string key, Ctx ctx)
        {
            if (key == null)
                return null;
            object value;
            for (var i = ctx.Stack.Count - 1; i >= 0; i--)
            {
                var rd = ctx.Stack[i] as ResourceDictionary ?? ResourcesOf(ctx.Stack[i]);
                if (rd != null && rd.TryGetValue(key, out value))
                    return value;
            }
            var element = root as Element;
            if (element != null && element.TryGetResource(key, out value))
                return value;
            var app = Application.Current;
            if (app != null && app.Resources != null && app.Resources.TryGetValue(key, out value))
                return value;
            // A key found nowhere is logged and gives null in this stub, whereas Xamarin.Forms's
            // StaticResource throws a XamlParseException.
            Log("StaticResource not found: " + key);
            return null;
        }

        static ResourceDictionary ResourcesOf(object obj)
        {
            if (obj is VisualElement)
                return ((VisualElement)obj).Resources;
            if (obj is Application)
                return ((Application)obj).Resources;
            return null;
        }

        object StaticMember(string member, XElement el)
        {
            var dot = member == null ? -1 : member.LastIndexOf('.');
            var type = dot < 0 ? null : ResolveTypeName(member.Substring(0, dot), el);
            if (type == null)
            {
                // An x:Static member whose type cannot be resolved is logged and gives Skip here,
                // whereas Xamarin.Forms throws a XamlParseException.
                Log("x:Static: unknown type in " + member);
                return Skip;
            }
            var name = member.Substring(dot + 1);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            try
            {
                var field = type.GetField(name, flags);
                if (field != null)
                    return field.GetValue(null);
                var pi = type.GetProperty(name, flags);
                if (pi != null)
                    return pi.GetValue(null);
            }
            catch (Exception e)
            {
                Log("x:Static " + member + ": " + (e.InnerException ?? e));
                return Skip;
            }
            // A type with no public static field or property of that name is logged and gives Skip
            // here, whereas Xamarin.Forms's x:Static throws a XamlParseException.
            Log("x:Static: no member " + member);
            return Skip;
        }

        // the name scope of the template instance being built, then the enclosing ones
        static object Reference(string name, Ctx ctx)
        {
            var found = new ServiceProvider(null, null, null, ctx.Scope).FindByName(name);
            if (found == null)
                throw new UnresolvedReference(name);
            return found;
        }
    }
}
