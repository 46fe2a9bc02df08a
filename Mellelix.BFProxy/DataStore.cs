using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mellelix.DataObjects;

namespace Mellelix.BFProxy
{
    /// <summary>
    /// One database: in-memory tables of data objects, filled with the seed when it is opened. There is no
    /// database server. Rows go in and come out as copies; keys are assigned on insert.
    /// </summary>
    public class DataStore
    {
        private static readonly Dictionary<string, DataStore> openStores = new Dictionary<string, DataStore>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<Type, PropertyInfo> keys = new Dictionary<Type, PropertyInfo>();
        private readonly Dictionary<Type, IList> tables = new Dictionary<Type, IList>();

        public string Database { get; }

        private DataStore(string database)
        {
            Database = database;
            Seed.Fill(this);
        }

        public static DataStore Open(string database)
        {
            if (!ServerConfig.GetDatabases().Contains(database, StringComparer.OrdinalIgnoreCase))
                throw new ArgumentException("The server has no database " + database);
            if (!openStores.TryGetValue(database, out DataStore store))
                openStores[database] = store = new DataStore(database);
            return store;
        }

        /// <summary>Puts every open database back to its seed.</summary>
        public static void ResetAll()
        {
            foreach (DataStore store in openStores.Values)
            {
                store.tables.Clear();
                Seed.Fill(store);
            }
        }

        private List<T> Table<T>() where T : DOBase
        {
            if (!tables.TryGetValue(typeof(T), out IList table))
                tables[typeof(T)] = table = new List<T>();
            return (List<T>)table;
        }

        private static PropertyInfo KeyOf(Type type)
        {
            if (!keys.TryGetValue(type, out PropertyInfo key))
            {
                PropertyInfo[] properties = type.GetProperties();
                key = properties.FirstOrDefault(p => p.IsDefined(typeof(KeyAttribute), true))
                    ?? properties.Single(p => p.Name == type.Name.Substring(2) + "ID");
                keys[type] = key;
            }
            return key;
        }

        public static int GetKey(DOBase row)
        {
            return (int)KeyOf(row.GetType()).GetValue(row);
        }

        /// <summary>Stores a copy of the row. A row without a key gets the next one, and the caller's row gets it too.</summary>
        public T Insert<T>(T row) where T : DOBase
        {
            List<T> table = Table<T>();
            if (GetKey(row) == 0)
                KeyOf(typeof(T)).SetValue(row, table.Count == 0 ? 1 : table.Max(x => GetKey(x)) + 1);
            else if (table.Any(x => GetKey(x) == GetKey(row)))
                throw new InvalidOperationException(typeof(T).Name + " " + GetKey(row) + " is stored already");
            table.Add((T)row.Clone());
            return row;
        }

        /// <summary>Replaces the stored row that has this row's key.</summary>
        public T Update<T>(T row) where T : DOBase
        {
            List<T> table = Table<T>();
            int index = table.FindIndex(x => GetKey(x) == GetKey(row));
            if (index < 0)
                throw new InvalidOperationException(typeof(T).Name + " " + GetKey(row) + " is not stored");
            table[index] = (T)row.Clone();
            return row;
        }

        /// <summary>Stores the row: inserts it when its key is not stored yet, else replaces the stored one.</summary>
        public T Save<T>(T row) where T : DOBase
        {
            return Table<T>().Any(x => GetKey(x) == GetKey(row)) ? Update(row) : Insert(row);
        }

        public void Delete<T>(T row) where T : DOBase
        {
            Table<T>().RemoveAll(x => GetKey(x) == GetKey(row));
        }

        /// <summary>Copies of the rows that match, in key order.</summary>
        public List<T> Query<T>(Func<T, bool> where = null) where T : DOBase
        {
            return Table<T>().Where(where ?? (x => true)).OrderBy(x => GetKey(x)).Select(x => (T)x.Clone()).ToList();
        }

        public T Find<T>(int key) where T : DOBase
        {
            return Query<T>(x => GetKey(x) == key).SingleOrDefault();
        }
    }
}
