/*
 * Android ISQLite implementation, registered with DependencyService, that opens a connection to a
 * fixed database file in the ApplicationData folder.
 */
using System;
using SQLite;
using System.IO;

[assembly: Microsoft.Maui.Controls.Dependency(typeof(DalbeTix.Platforms.Android.DependencyServices.SQLite_Android))]
namespace DalbeTix.Platforms.Android.DependencyServices
{
    using DalbeTix.DependencyServices;

    /// <summary>
    /// SQLite_Android.
    /// </summary>
    public class SQLite_Android : ISQLite
    {
        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <returns>The connection.</returns>
        public SQLite.SQLiteConnection GetConnection()
        {
            string strFileName = "RSRalignment.db3";
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            var path = Path.Combine(documentsPath, strFileName);
            // Each call opens a new connection; the second argument makes sqlite-net store
            // DateTime values as ticks.
            var conn = new SQLite.SQLiteConnection(path, true);

            return conn;
        }
    }
}
