/*
 * Generic contract for a table-backed store of T keyed by TKey, covering table creation, reads,
 * bulk insert and delete-all.
 */
using System.Collections.Generic;

namespace evdeza.company.outlook.addin.DataAccess
{
    public interface IRepository<T, TKey> where T : new()
    {
        string TableName { get; }

        void CreateTable();
        
        List<T> GetAll();
        
        T GetSingle(TKey key);

        void DeleteAll();

        void Insert(List<T> items);
    }
}
