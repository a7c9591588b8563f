/*
 * Holds string constants of one escaped character each, used as icon text. The constant's name
 * gives the icon, and the character only draws as that icon in a font that maps it. Because they
 * are const, the values are copied into calling assemblies at compile time, so changing a value
 * requires rebuilding those callers.
 */
namespace GalneRio.Core.Controls
{
    /// <summary>
    /// FontAwesome glyphs shown by <see cref="FontAwesomeLabel"/>
    /// </summary>
    public static class Icon
    {
        public const string FABars = "\uf0c9";
        public const string FACaretDown = "\uf0d7";
        public const string FACheckBoxCircle = "\uf058";
        public const string FAChevronDown = "\uf078";
        public const string FAChevronRight = "\uf054";
        public const string FAChevronRightDble = "\uf101";
        public const string FAChevronUp = "\uf077";
        public const string FACircle = "\uf111";
        public const string FACircleO = "\uf10c";
        public const string FAClose = "\uf00d";
        public const string FAEdit = "\uf044";
        public const string FAExclamationCircle = "\uf06a";
        public const string FAFAngleLeft = "\uf104";
        public const string FAHelp = "\uf059";
        public const string FAPhone = "\uf095";
        public const string FASave = "\uf0c7";
        public const string FASignOut = "\uf08b";
        public const string FATimesCircle = "\uf057";
        public const string FAUser = "\uf007";
    }
}
