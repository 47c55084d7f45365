/*
 * Shared enums and delegates let processors report their state, message-list changes, progress and
 * proofreading results to listeners. For OnProgress, AIProofProcessor always passes 1 as type,
 * per-folder values in current and max, and whole-run values in currentTotal and maxTotal.
 * Listeners for OnProofDiscrepancy receive no arguments, so they must read the processor's lists
 * to learn which message was disputed.
 */
using System;
using renraVia.org.JMController.database;
using renraVia.org.JMController;
using _veltavo.org.messaging;

namespace renraVia.org.jcCore.messaging
{
    /// <summary>
    /// Real-time message processing options.
    /// </summary>
    public enum UpdateType
    {
        AddNew,
        Update
    }

    /// <summary>
    /// Extended multithread state of proccessor.
    /// </summary>
    public enum RetrieveState
    {
        /// <summary>
        /// Out of thread state.
        /// </summary>
        idle,
        /// <summary>
        /// In norml thread state.
        /// </summary>
        retrieve,
        /// <summary>
        /// Finalizing state.
        /// </summary>
        finishing
    }

    /// <summary>
    /// Type of exit from retrieve state of proccessor.
    /// </summary>
    public enum FinishType
    {
        Normal,
        Finishing,
        Aborted, TRAINING_COMPLETED, FOR_FINISH
    }

    /// <summary>
    /// Delegate for transfer event about start of proccessor thread.
    /// </summary>
    public delegate void OnStart();

    /// <summary>
    /// Delegate for message updatind.
    /// </summary>
    /// <param name="aMessage"></param>
    public delegate void OnMessageUpdate(IMessage aMessage);

    /// <summary>
    /// Delegate for classified message updating.
    /// </summary>
    /// <param name="aMessage"></param>
    public delegate void OnClassifyedMessageUpdate(ClassifiedMessage aMessage);


    /// <summary>
    /// Delegate for transfer event about finish of proccessor thread.
    /// </summary>
    public delegate void OnFinish(FinishType type);

    /// <summary>
    /// Delegate for transfer event about change in items list. Items list is view on
    /// current non-processed messages in collectors.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="aMessage"></param>
    public delegate void OnMessagesListUpdate(UpdateType type, ClassifiedMessage aMessage);

    /// <summary>
    /// Delegate for progress transfering.
    /// </summary>
    public delegate void OnProgress(int type, int current, int max, int currentTotal, int maxTotal, string folder);

    /// <summary>
    /// AIProofProcessor passes the folder's mood, the zero-based running index across all folders,
    /// and a result that may be null.
    /// </summary>
    public delegate void DoMessageClassifyed(mood type, int count, ClassifiedMessage message);



    /// <summary>
    /// Delegate for exchange about proccessor at proofreading process.
    /// </summary>
   public delegate void OnProofDiscrepancy();
}
