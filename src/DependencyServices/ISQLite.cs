namespace DalbeTix.DependencyServices
{
    /// <summary>
    /// Opens the app's database.
    /// </summary>
    public interface ISQLite
    {
        SQLite.SQLiteConnection GetConnection();
    }
}
