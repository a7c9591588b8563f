/*
 * Declares one method that supplies an asynchronous SQLite connection.
 */
namespace GalneRio.Core.DAL.LocalData.Interfaces
{
    public interface ISQLite {
        SQLite.SQLiteAsyncConnection GetConnection ();
    }
}
