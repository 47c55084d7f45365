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
    { NoFlag,FlagComplete,FlagMarked, NONE = NoFlag, FOLLOW_UP = FlagMarked, flagRed = FlagMarked };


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

    /// <summary>
    /// The mail every provider hands on: header sections by name (case-insensitive), text and HTML
    /// body, size and received time. Subject, From, To, CC and BCC are header sections too.
    /// </summary>
    public abstract class Message : IMessage
    {
        protected Folder _parent;
        protected bool _unread;
        protected DateTime _receivedTime;
        private string _headers;
        private string _textBody;
        private string _htmlBody;
        private int _size;
        private FlagStatus _flagStatus = FlagStatus.NoFlag;
        private Hashtable _sections = new Hashtable(StringComparer.OrdinalIgnoreCase);
        private Hashtable _properties = new Hashtable();

        protected Message(Folder parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Keeps the raw header block and splits it into sections; folded lines are joined and a
        /// repeated header (Received) keeps every value, one a line.
        /// </summary>
        protected void setHeaders(string raw)
        {
            _headers = raw;
            if (raw == null)
                return;
            string name = null;
            foreach (string line in raw.Replace("\r\n", "\n").Split('\n'))
            {
                if (line.Length == 0)
                    continue;
                if ((line[0] == ' ' || line[0] == '\t') && name != null)
                {
                    _sections[name] = this[name] + " " + line.Trim();
                    continue;
                }
                int p = line.IndexOf(':');
                if (p < 1)
                    continue;
                name = line.Substring(0, p).Trim();
                string value = line.Substring(p + 1).Trim();
                _sections[name] = _sections.ContainsKey(name) ? this[name] + "\n" + value : value;
            }
        }
        protected void setTextBody(string body) { _textBody = body; }
        protected void setHTMLBody(string body) { _htmlBody = body; }
        protected void setSize(int size) { _size = size; }

        public string this[string section]
        {
            get { return (string)_sections[section]; }
            set { if (value == null) _sections.Remove(section); else _sections[section] = value; }
        }
        /// <summary>
        /// The names of the header sections, or null when the message has none.
        /// </summary>
        public ICollection getHeaders()
        {
            return _sections.Count == 0 ? null : _sections.Keys;
        }

        public string Subject { get { return this["Subject"]; } set { this["Subject"] = value; } }
        public string From { get { return this["From"]; } set { this["From"] = value; } }
        public string To { get { return this["To"]; } set { this["To"] = value; } }
        public string CC { get { return this["CC"]; } set { this["CC"] = value; } }
        public string BCC { get { return this["BCC"]; } set { this["BCC"] = value; } }
        public string FromAdress { get { return From == null ? null : AdressTools.extractAdress(From); } }
        public string Headers { get { return _headers; } }
        public string Body { get { return _textBody; } }
        public string HTMLBody { get { return _htmlBody; } }
        public int Size { get { return _size; } }
        public DateTime Received { get { return _receivedTime; } }
        public Folder ParentFolder { get { return _parent; } }
        public ICollection Attachements { get { return new ArrayList(); } }
        public virtual bool UnRead { get { return _unread; } set { _unread = value; } }
        public virtual FlagStatus FlagStatus { get { return _flagStatus; } set { _flagStatus = value; } }

        public object GetProperty(string name) { return _properties[name]; }
        public void SetProperty(string name, object value) { _properties[name] = value; }

        /// <summary>
        /// MD5 of the headers, subject, sender and bodies as 32 hex digits: the same mail gives the
        /// same value in every session.
        /// </summary>
        public string GetStrongHashCode()
        {
            string all = _headers + "|" + Subject + "|" + From + "|" + To + "|" + _textBody + "|" + _htmlBody;
            byte[] hash = MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(all));
            return BitConverter.ToString(hash).Replace("-", "");
        }
        public override bool Equals(object obj)
        {
            Message other = obj as Message;
            return other != null && GetStrongHashCode().Equals(other.GetStrongHashCode());
        }
        public override int GetHashCode()
        {
            return GetStrongHashCode().GetHashCode();
        }

        public abstract void Display();
        public abstract bool MoveMessage(Folder dest);
        public abstract void CopyTo(Folder dest);
        public abstract void Reply(bool ToAll);
        public abstract void Fowrward();
        public abstract void Delete();
        public abstract bool IsMarkedForDelete();
    }
}
