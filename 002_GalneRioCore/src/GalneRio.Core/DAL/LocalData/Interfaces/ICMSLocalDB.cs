/*
 * Declares asynchronous local-database operations: generic inserts and insert-or-replace calls
 * that return an int, and queries that take a query string and return a typed list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalneRio.Core.DAL.LocalData.Interfaces
{
    public interface ICMSLocalDB
    {
        Task<int> InsertMAsync<T>(object item) where T : new();
        Task<int> InsertOrReplaceAsync<T>(object item) where T : new();
        Task<int> InsertOrReplaceMAsync<T>(object item) where T : new();

        Task<List<T>> QueryAsync<T>(string Query) where T : new();
        Task<List<T>> QueryMAsync<T>(string Query) where T : new();
    }
}
