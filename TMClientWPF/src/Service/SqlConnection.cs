using SQLite;

namespace TMClientWPF.Service;

public class SqlConnection
{
    // SQLite database connection and file name to be used for SQLite database operations.
    private readonly SQLiteAsyncConnection conn;
    /// <summary>
    /// Lives in the user's Documents folder; Windows accepts the forward slash as a separator.
    /// </summary>
    private readonly String fileName = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/TachoMaster.db" ;

    /// <summary>
    /// To instantiate a SqlConnection class with the use of SQLite-net OOP library.
    /// </summary>
    public SqlConnection()
    {
        // Dates are stored as ticks; changing this misreads dates already in the file.
        conn = new SQLiteAsyncConnection(fileName, storeDateTimeAsTicks: true);
    }
}
