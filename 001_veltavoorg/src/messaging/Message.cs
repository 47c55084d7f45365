/*
 * Declares the flag states and the read-only view of a mail message, with read state and
 * properties that callers can change.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

namespace _veltavo.org.messaging
{
    public enum FlagStatus
    { NoFlag,FlagComplete,FlagMarked};


    public interface IMessage
	{
       
        string BCC { get; }
        string Body { get;}
        string CC { get; }
        /// <summary>
        /// Equals and GetHashCode are listed so they can be called through the interface. Object's
        /// members already satisfy them.
        /// </summary>
        bool Equals(object obj);
        string From { get; }
        string FromAdress { get; }
        int GetHashCode();
        object GetProperty(string name);
        string GetStrongHashCode();
        string Headers { get; }
        string HTMLBody { get; }
        Folder ParentFolder { get; }
        DateTime Received { get; }
        void SetProperty(string name, object value);
        int Size { get; }
        string Subject { get; }
        /// <summary>
        /// Reads and writes a string by section name.
        /// </summary>
        string this[string section] { get; set; }
        string To { get; }
        bool UnRead { get; set; }
        ICollection Attachements { get; }

    }
}
