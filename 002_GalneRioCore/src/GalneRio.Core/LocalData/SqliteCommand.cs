/*
 * An empty internal class with only a parameterless constructor and no other members.
 */
namespace GalneRio.LocalData
{
    internal class SqliteCommand
    {
        public SqliteCommand()
        {
        }
    }
}
