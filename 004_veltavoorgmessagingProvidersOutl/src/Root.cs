/*
 * Persistent Perst root object that holds one index for the database.
 */
using System;
using Perst;
namespace _veltavo.org.messaging.Providers.Outlook
{
    public class Root:Persistent
    {
        internal Index dbIndex;
    }
}
