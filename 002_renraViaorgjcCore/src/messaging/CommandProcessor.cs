/*
 * The inbox manager: keeps the classified new mail the explorer lists, learns the user's and the
 * filter's decisions through JMC and queues the moves they imply. Junk goes to the default folder
 * of Settings.SPAM, recovered mail back to the default folder of Settings.INBOXES; commit carries
 * the queued moves out and commits the learning. The list and the queue are guarded by locks,
 * since the new-mail worker and the explorer's thread both call in.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using _veltavo.org.messaging;
using _veltavo.org.util;
using renraVia.org.JMController;
using renraVia.org.jcCore.settings;

namespace renraVia.org.jcCore.messaging
{
    public class CommandProcessor : AbstractMessagesManager
    {
        private SettingManager _settingManager;
        private ArrayList _messages = new ArrayList();
        /// <summary>
        /// Message to target folder; a later move of the same message replaces an earlier one.
        /// </summary>
        private Hashtable _moves = new Hashtable();
        private OnClassifyedMessageUpdate onupdate;

        public event OnClassifyedMessageUpdate OnHasUpdate
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onupdate += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onupdate -= value; }
        }

        public CommandProcessor(SettingManager settingManager, JunkMessagesController theMessagesAI)
            : base(theMessagesAI)
        {
            _settingManager = settingManager;
        }

        /// <summary>
        /// A copy, so callers can walk it while new mail is added.
        /// </summary>
        public IList Messages
        {
            get { lock (_messages) { return new ArrayList(_messages); } }
        }

        public int Count
        {
            get { lock (_messages) { return _messages.Count; } }
        }

        public ClassifiedMessage ClassifyMessage(Message aMessage)
        {
            return JMC.classifyMessage(aMessage, ClassifyMethod.FULL);
        }

        /// <summary>
        /// An entry for the same message is replaced.
        /// </summary>
        public void Add(ClassifiedMessage aMessage)
        {
            lock (_messages)
            {
                _messages.Remove(aMessage);
                _messages.Add(aMessage);
            }
            fireUpdate(aMessage);
        }

        public void LearnGood(ClassifiedMessage aMessage)
        {
            JMC.learnGood(aMessage);
        }

        /// <summary>
        /// Learns the message as junk and queues its move into the junk folder.
        /// </summary>
        public void DeleteMessage(ClassifiedMessage aMessage)
        {
            JMC.learnJunk(aMessage);
            queueMove(aMessage.Message, _settingManager.Current[Settings.SPAM].Default);
        }

        public void DeleteMessage(Message aMessage)
        {
            DeleteMessage(find(aMessage));
        }

        /// <summary>
        /// Learns the message as good and queues its move back to the default inbox.
        /// </summary>
        public void RecoverMessage(Message aMessage)
        {
            JMC.learnGood(find(aMessage));
            queueMove(aMessage, _settingManager.Current[Settings.INBOXES].Default);
        }

        /// <summary>
        /// Applies the current block lists to the listed entry of the message; a message that is not
        /// listed is left alone.
        /// </summary>
        public void ReClassifyBlockLists(Message aMessage)
        {
            ClassifiedMessage cm = listed(aMessage);
            if (cm == null)
                return;
            JMC.ReClassifyBlockLists(cm);
            fireUpdate(cm);
        }

        /// <summary>
        /// Classifies the message again and updates the given instance in place.
        /// </summary>
        public ClassifiedMessage ReClassifyMessage(ClassifiedMessage aMessage)
        {
            aMessage.Result = ClassifyMessage(aMessage.Message).Result;
            JMC.ReClassifyBlockLists(aMessage);
            return aMessage;
        }

        /// <summary>
        /// Sets Class and IsInBlockList from the probability and the current block lists.
        /// </summary>
        public void GetActualMessageClass(ClassifiedMessage aMessage)
        {
            JMC.ReClassifyBlockLists(aMessage);
        }

        /// <summary>
        /// Deletes the message at once, without learning, and drops it from the list.
        /// </summary>
        public void DeleteOnly(ClassifiedMessage aMessage)
        {
            lock (_messages) { _messages.Remove(aMessage); }
            lock (_moves) { _moves.Remove(aMessage.Message); }
            aMessage.Message.Delete();
        }

        /// <summary>
        /// Drops the junk and possible junk entries from the list; the mail stays where it is.
        /// </summary>
        public void ClearJunk()
        {
            lock (_messages)
            {
                foreach (ClassifiedMessage cm in new ArrayList(_messages))
                    if (cm.Class == MessageClass.Junk || cm.Class == MessageClass.PossibleJunk)
                        _messages.Remove(cm);
            }
        }

        public void Clear()
        {
            lock (_messages) { _messages.Clear(); }
        }

        /// <summary>
        /// Carries out the queued moves and commits what was learned.
        /// </summary>
        public void commit()
        {
            Hashtable moves;
            lock (_moves)
            {
                moves = (Hashtable)_moves.Clone();
                _moves.Clear();
            }
            foreach (DictionaryEntry move in moves)
            {
                Message m = (Message)move.Key;
                Folder target = (Folder)move.Value;
                if (m.ParentFolder != null && m.ParentFolder.Equals(target))
                    continue;
                if (!m.MoveMessage(target))
                    Logger.log("CommandProcessor: could not move " + m.Subject + " to " + target);
            }
            if (JMC.IsOpen)
                JMC.Commit();
        }

        private void queueMove(Message aMessage, Folder target)
        {
            if (target == null)
            {
                Logger.log("CommandProcessor: no target folder for " + aMessage.Subject);
                return;
            }
            lock (_moves)
            {
                _moves.Remove(aMessage);
                _moves[aMessage] = target;
            }
        }

        private ClassifiedMessage listed(Message aMessage)
        {
            lock (_messages)
            {
                foreach (ClassifiedMessage cm in _messages)
                    if (cm.Equals(aMessage))
                        return cm;
            }
            return null;
        }

        /// <summary>
        /// The listed entry, or a new classification for a message the list does not hold.
        /// </summary>
        private ClassifiedMessage find(Message aMessage)
        {
            ClassifiedMessage cm = listed(aMessage);
            return cm != null ? cm : ClassifyMessage(aMessage);
        }

        private void fireUpdate(ClassifiedMessage aMessage)
        {
            OnClassifyedMessageUpdate handler = onupdate;
            if (handler != null)
                handler(aMessage);
        }
    }
}
