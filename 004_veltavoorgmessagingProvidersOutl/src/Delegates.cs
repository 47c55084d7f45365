/*
 * Declares a callback that takes a caption and a by-reference cancel flag, which the handler may
 * set.
 */
namespace _veltavo.org.messaging.Providers.Outlook {
    public delegate void dButtonClick(string Caption, ref bool CancelDefault);
}
