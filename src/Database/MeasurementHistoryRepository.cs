/*
 * Reads and writes MeasurementHistoryItem rows through a connection from the platform ISQLite
 * service, and creates the table when the repository is constructed. GetItems returns rows whose
 * Delete flag is false, newest CreatedAt first. SaveItem updates or inserts by ID. Both methods
 * run under one static lock that every instance shares.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalbeTix.Database
{
    using SQLite;
    using Microsoft.Maui.Controls;

    internal class MeasurementHistoryRepository
    {
        SQLiteConnection _db;
        static readonly object Locker = new object();

        /// <summary>
		/// Initializes a new instance of the <see cref="T:SQLite.MeasurementHistoryRepository"/> class.
		/// </summary>
        public MeasurementHistoryRepository()
        {
            _db = DependencyService.Get<DalbeTix.DependencyServices.ISQLite>().GetConnection();
            _db.CreateTable<MeasurementHistoryItem>();
        }

        /// <summary>
        /// Gets all items.
        /// </summary>
        /// <returns>The all items.</returns>
        public IEnumerable<MeasurementHistoryItem> GetItems()
        {
            lock (Locker)
            {
                // The sqlite-net query is lazy, so it executes when the caller enumerates it,
                // after the lock has been released.
                return _db.Table<MeasurementHistoryItem>().Where(m => m.Delete == false).OrderByDescending(m => m.CreatedAt);
            }
        }

        /// <summary>
        /// Saves the item.
        /// </summary>
        /// <returns>The item.</returns>
        /// <param name="item">Item.</param>
        public int SaveItem(MeasurementHistoryItem item)
        {
            lock (Locker)
            {
                // A nonzero ID marks a stored row, which is updated, and its ID is returned.
                if (item.ID != 0)
                {
                    this._db.Update(item);
                    return item.ID;
                }
                else
                {
                    return this._db.Insert(item);
                }
            }
        }
    }
}
