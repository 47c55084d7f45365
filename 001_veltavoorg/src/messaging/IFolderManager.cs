/*
 * Declares checks of a folder against a list and retrieval of inbox folders.
 */
using System.Collections;

namespace _veltavo.org.messaging
{
    public interface IFolderManager
    {
        bool isFolderInList(string folder, string list);
        IList getInboxFolders();
    }
}
