// Stand-in for the maker's framework Melsatra (not available): the unit of work, written from its
// callers on top of sqlite-net.
using System.Collections.Generic;
using SQLite;

namespace Melsatra.Data
{
    /// <summary>
    /// Holds row writes until Commit.
    /// </summary>
    public interface IUnitOfWork
    {
        void Save(IDataAccessObject obj);

        void Remove(IDataAccessObject obj);

        void Commit();
    }

    /// <summary>
    /// Keeps the last write asked for each row object, in the order asked, and writes them on
    /// Commit into the connection's open transaction (or at once where none is open).
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        private readonly List<IDataAccessObject> _order = new List<IDataAccessObject>();
        private readonly Dictionary<IDataAccessObject, bool> _removes = new Dictionary<IDataAccessObject, bool>(ReferenceEqualityComparer.Instance);
        private readonly object _lock = new object();

        public SQLiteConnection Connection { get; set; }

        public void Save(IDataAccessObject obj)
        {
            Hold(obj, false);
        }

        public void Remove(IDataAccessObject obj)
        {
            Hold(obj, true);
        }

        private void Hold(IDataAccessObject obj, bool remove)
        {
            lock (_lock)
            {
                if (_removes.ContainsKey(obj))
                    _order.Remove(obj);

                _order.Add(obj);
                _removes[obj] = remove;
            }
        }

        public void Commit()
        {
            lock (_lock)
            {
                foreach (var obj in _order)
                {
                    if (_removes[obj])
                        Connection.Delete(obj);
                    else
                        Connection.Update(obj);
                }

                _order.Clear();
                _removes.Clear();
            }
        }
    }
}
