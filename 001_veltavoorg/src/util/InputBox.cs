/*
 * Carries an input box's outcome (OK flag, text) and its validation data (text, message, Cancel).
 */
namespace _veltavo.org.util
{
    using System;
    using System.Windows.Forms;

    public class InputBoxResult
    {
        public bool OK;
        public string Text;
    }

    public class InputBoxValidatingArgs : EventArgs
    {
        public string Text;
        public string Message;
        public bool Cancel;
    }
}
