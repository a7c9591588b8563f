using System.IO;
using GalneRio.Core.Configuration;
using GalneRio.Droid.Services;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(SQLite_Android))]
namespace GalneRio.Droid.Services
{
    /// <summary>
    /// The app's SQLite database: a file in the app's data folder, named by the environment's configuration
    /// </summary>
    public class SQLite_Android : GalneRio.Core.DAL.LocalData.Interfaces.ISQLite, GalneRio.Core.DS.ISQLite
    {
        /// <summary>
        /// Each call opens a new connection; the file name comes from the environment
        /// configuration, so each environment keeps its own database file.
        /// </summary>
        public SQLiteAsyncConnection GetConnection()
        {
            var sqliteFilename = ConfigurationManager.GetEnvConfig().Infrastructure.SQLiteDatabase;
            var path = Path.Combine(FileSystem.AppDataDirectory, sqliteFilename);

            return new SQLiteAsyncConnection(path);
        }
    }
}
