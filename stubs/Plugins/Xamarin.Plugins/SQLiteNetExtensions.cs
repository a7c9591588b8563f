// Stands in for SQLiteNetExtensions (not served): TextBlobAttribute, here a plain attribute so sqlite-net keeps the
// column it marks; no relationship methods are used.
using System;

namespace SQLiteNetExtensions.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class TextBlobAttribute : Attribute
    {
        public TextBlobAttribute(string textProperty)
        {
            TextProperty = textProperty;
        }

        public string TextProperty { get; }
    }
}

namespace SQLiteNetExtensions.Exceptions
{
    // Only imported by the app; this keeps the namespace in the assembly.
    static class NamespaceMarker
    {
    }
}
