// Stand-in for the maker's framework Melsatra (not available): the data-access part the DAOs
// call, written from its callers on top of sqlite-net.
using SQLite;

namespace Melsatra.Data
{
    /// <summary>
    /// Marks a class that maps one table row.
    /// </summary>
    public interface IDataAccessObject
    {
    }

    /// <summary>
    /// Writes rows through the connection the game opened. Create inserts at once, so an
    /// AutoIncrement key is in the row when it returns; Save and Remove are held by the unit of
    /// work where one is set, else written at once.
    /// </summary>
    public static class IDataAccessObjectExtensionMethods
    {
        public static SQLiteConnection Connection { get; set; }

        public static IUnitOfWork UnitOfWork { get; set; }

        public static void Create(this IDataAccessObject obj)
        {
            Connection.Insert(obj);
        }

        public static void Save(this IDataAccessObject obj)
        {
            if (UnitOfWork != null)
                UnitOfWork.Save(obj);
            else
                Connection.Update(obj);
        }

        public static void Remove(this IDataAccessObject obj)
        {
            if (UnitOfWork != null)
                UnitOfWork.Remove(obj);
            else
                Connection.Delete(obj);
        }
    }
}
