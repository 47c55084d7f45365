/*
 * Collects objects into a list that is only added to, under a lock.
 */
using System.Collections;



namespace _veltavo.org.messaging
{
    public class DeleteManager
    {
        private ArrayList _items;

        public DeleteManager()
        {
            this._items = new ArrayList();
        }

        public void addItem(object i)
        {
            // The lock on the instance serializes concurrent adds, since ArrayList itself is not
            // synchronized.
            lock (this)
            {
                _items.Add(i);
            }
        }
    }
}
