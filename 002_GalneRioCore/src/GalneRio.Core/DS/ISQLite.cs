/*
 * Declares one method returning an asynchronous SQLite connection, in the DS namespace.
 */
namespace GalneRio.Core.DS {
    public interface ISQLite {
        SQLite.SQLiteAsyncConnection GetConnection ();
    }
}
