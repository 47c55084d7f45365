/*
 * Runs the classifier in check mode over every message in the user's good and junk folders,
 * skipping ghost folders, and compares each verdict with the folder's mood. process picks the
 * review folder from the console session and sums the message counts for overall progress. It then
 * proofs the good folders before the junk folders. Each disputed message is filed into one of
 * three lists under a lock, copied to the review folder if one was picked, and reported through
 * OnError. The getters afterwards expose those lists, splitting the uncertain one by class.
 */
using System;
using System.Collections.Generic;

using _veltavo.org.messaging;
using System.Collections;
using renraVia.org.JMController.database;
using _veltavo.org.util;
using renraVia.org.JMController;

namespace renraVia.org.jcCore.messaging
{
    /// <summary>
    /// hasCanceleled and JMC, used below, come from the base class.
    /// </summary>
    public class AIProofProcessor : AbstractListProcessor
    {
        /// <summary>
        /// Needs a subscriber before processing starts, because proofFolder raises it without a
        /// null check.
        /// </summary>
        public event OnProgress OnMakeProgress;
        /// <summary>
        /// Also raised without a null check, once for each message filed into a list.
        /// </summary>
        public event OnProofDiscrepancy OnError;
        public event DoMessageClassifyed OnMessageClassifyed;

        // local logger for AIProofProcessor class
        private static Logger LogDebugInfo
        {
            get
            {
                // Created on first access and shared by every instance through the static field.
                if (_debugInfo == null)
                    _debugInfo = new Logger(
                        "AIProof.txt",
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\renravia\\");
                return _debugInfo;
            }
        }

        /// <summary>
        /// Guards the three result lists and the copies into the review folder.
        /// </summary>
        private object _proofSemaphore = new object();
        private IList _goodFolders;
        private IList _junkFolders;

        private ArrayList _notRecognized;
        private ArrayList _wrongClassified;
        private ArrayList _uncertain;

        private static Logger _debugInfo = null;

        /// <summary>
        /// Running index across all folders; it is reset at the start of each process run.
        /// </summary>
        private int currentTotal;
        private int maxTotal;

        public AIProofProcessor(IList goodFolders, IList junkFolders, jcConsole con, renraVia.org.JMController.JunkMessagesController theMessagesAI)
            :base(theMessagesAI)
        {
            _con = con;
            _goodFolders = goodFolders;
            _junkFolders = junkFolders;
            _notRecognized = new ArrayList();
            _wrongClassified = new ArrayList();
            _uncertain = new ArrayList();
        }

        private jcConsole _con = null;
        private Folder _folder;

        protected override void process()
        {
            // Can be null, in which case disputed messages are only listed, not copied.
            _folder = _con.getSession().pick();

            Logger.log("Start AIProofProcessor");
            currentTotal = 0;
            // Runs before any folder is proofed, so maxTotal is already final when the first
            // progress event fires.
            calculateTotal();

            // An exception stops the remaining folders; it is logged and not rethrown.
            try
            {
                foreach (Folder folder in _goodFolders)
                {
                    if (!(folder is GhostFolder))
                        proofFolder(folder, mood.Normal);
                }

                foreach (Folder folder in _junkFolders)
                {
                    if (!(folder is GhostFolder))
                        proofFolder(folder, mood.Junk); // Folder -> mood.Junk!
                }

            }
            catch(Exception ex)
            {
                Logger.log("AIProofer ",ex);
            }
            Logger.log("Finish AIProofProcessor");
        }

        /// <summary>
        /// Skips ghost folders just as process does, so an uncancelled run ends with currentTotal
        /// equal to maxTotal, e.g. good folders of 30 and 20 plus a junk folder of 50 give 100.
        /// </summary>
        private void calculateTotal()
        {
            maxTotal = 0;
            foreach (Folder folder in _goodFolders)
            {
                if (!(folder is GhostFolder))
                    maxTotal += folder.Count;
            }

            foreach (Folder folder in _junkFolders)
            {
                if (!(folder is GhostFolder))
                    maxTotal += folder.Count;
            }
        }

        /// <summary>
        /// Branch order matters: the first branch takes Uncertain, PossibleGood and PossibleJunk
        /// whatever the folder's mood, so only Normal ever reaches the second. Normal in a good
        /// folder and Junk in a junk folder are agreements and are dropped.
        /// </summary>
        private void proofMessagesBelonging(mood type, ClassifiedMessage cm)
        {
            // A null result is not filed, but the caller still counts it toward progress.
            if (cm == null)
                return;

            lock (_proofSemaphore)
            {
                if (cm.Class == MessageClass.Uncertain || cm.Class == MessageClass.PossibleGood || cm.Class == MessageClass.PossibleJunk)
                {
                    _uncertain.Add(cm);
                    if(_folder!=null)
                        cm.Message.CopyTo(_folder);
                    OnError();
                }
                else if (cm.Class == MessageClass.Normal || cm.Class == MessageClass.PossibleGood || cm.Class == MessageClass.Uncertain)
                {
                    // Example: a message classed Normal inside a junk folder lands in
                    // _notRecognized.
                    if (type == mood.Junk)
                    {
                        _notRecognized.Add(cm);
                        if(_folder!=null)
                            cm.Message.CopyTo(_folder);
                        OnError();
                    }
                }
                else if (cm.Class == MessageClass.Junk)
                {
                    // Example: a message classed Junk inside a good folder lands in
                    // _wrongClassified.
                    if (type == mood.Normal)
                    {
                        _wrongClassified.Add(cm);
                        if(_folder!=null)
                            cm.Message.CopyTo(_folder);
                        OnError();
                    }
                }
            }
        }

        public void proofFolder(Folder folder, mood type)
        {
            int current = 0;
            int max = folder.Count;
            ClassifiedMessage cm;
            foreach (Message message in folder)
            {
                // The break leaves only this folder; process still moves on to the remaining
                // folders, and each of them checks again before its first message.
                if (hasCanceleled())
                    break;

                cm = JMC.classifyMessage(message, ClassifyMethod.Check);
                // The count passed is currentTotal before the increment, so it is the zero-based
                // index across all folders.
                if (OnMessageClassifyed != null)
                    OnMessageClassifyed(type, currentTotal, cm);
                proofMessagesBelonging(type, cm);

                // Fires before current is incremented, so a folder of 25 messages reports at 0, 10
                // and 20, then once more at 25 after the loop.
                if (current % 10 == 0)
                {
                    OnMakeProgress(1, current, max, currentTotal, maxTotal, folder.FullName);
                }
                current++;
                currentTotal++;
            }
            // Always raised, even for an empty or cancelled folder, so listeners see each folder
            // end.
            OnMakeProgress(1, current, max, currentTotal, maxTotal, folder.FullName);
        }

        /// <summary>
        /// Builds a new list on every call, filtered from the uncertain entries.
        /// </summary>
        public ArrayList getPossibleJunk()
        {
            ArrayList possibleJunkMessages=new ArrayList();
            foreach (ClassifiedMessage message in _uncertain)
                if (message.Class == MessageClass.PossibleJunk)
                    possibleJunkMessages.Add(message);
            return possibleJunkMessages;
        }

        public ArrayList getPossibleGood()
        {
            ArrayList possibleGoodMessages = new ArrayList();
            foreach (ClassifiedMessage message in _uncertain)
                if (message.Class == MessageClass.PossibleGood)
                    possibleGoodMessages.Add(message);
            return possibleGoodMessages;
        }

        /// <summary>
        /// Returns the live field, so removals through removeNotRecognizedList show in the list
        /// already handed out.
        /// </summary>
        public ArrayList getNotRecognizedList()
        {
            return _notRecognized;
        }

        /// <summary>
        /// ArrayList.Remove matches by Equals and does nothing when cm is absent.
        /// </summary>
        public void removeNotRecognizedList(ClassifiedMessage cm)
        {
            _notRecognized.Remove(cm);
        }

        public ArrayList getWrongClassifiedList()
        {
            return this._wrongClassified;
        }

        public void removeWrongClassifiedList(ClassifiedMessage cm)
        {
            this._wrongClassified.Remove(cm);
        }


        /// <summary>
        /// Together with getPossibleJunk and getPossibleGood, this covers every entry in
        /// _uncertain.
        /// </summary>
        public ArrayList getUncertainList()
        {
            ArrayList uncertainMessages = new ArrayList();
            foreach (ClassifiedMessage message in this._uncertain)
                if (message.Class == MessageClass.Uncertain)
                    uncertainMessages.Add(message);
            return uncertainMessages;
        }

    }
}
