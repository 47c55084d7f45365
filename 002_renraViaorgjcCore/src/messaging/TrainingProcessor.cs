/*
 * Trains the classifier reached through JMC from two lists of folders, one wanted and one junk.
 * process resets the running count, sizes the overall total through calculateTotal, then runs
 * learnFolder over every non-ghost good folder and then every junk folder, committing after each
 * group. When JMC.UseBNR is set, both groups are walked again with the BNR method. learnFolder
 * classifies and teaches each message and raises OnMakeProgress, sharing currentTotal and maxTotal
 * with process.
 */
using System;
using _veltavo.org.util;
using renraVia.org.JMController;
using renraVia.org.JMController.database;

namespace renraVia.org.jcCore.messaging
{
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using _veltavo.org.messaging;
    using System.Windows.Forms;


    public class TrainingProcessor : AbstractListProcessor
    {
        /// <summary>
        /// The foreach loops cast each item to Folder, so an item of another type throws
        /// InvalidCastException, which process treats as a fatal error.
        /// </summary>
        protected IList _goodFolders;
        protected IList _junkFolders;
        private OnProgress onMakeProgress;

        /// <summary>
        /// Synchronized accessors lock on this instance, so handlers can be attached or removed
        /// from another thread while training runs.
        /// </summary>
        public event OnProgress OnMakeProgress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onMakeProgress += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onMakeProgress -= value; }
        }

        public TrainingProcessor(IList goodFolders, IList junkFolders, JunkMessagesController theMessagesAI )
            : base(theMessagesAI)
        {
            _goodFolders = goodFolders;
            _junkFolders = junkFolders;
        }

        protected override void process()
        {
            Logger.log("Start training");
            currentTotal = 0;
            calculateTotal();
            try
            {
                foreach (Folder myFolder in _goodFolders)
                {
                    if (myFolder is GhostFolder)
                        continue;
                    learnFolder(myFolder, mood.Good, ClassifyMethod.Normal);
                }
                JMC.Commit();

                foreach (Folder najoFolder in _junkFolders)
                {
                    if (najoFolder is GhostFolder)
                        continue;
                    learnFolder(najoFolder, mood.Junk, ClassifyMethod.Normal);
                }

                JMC.Commit();

                // The second pass repeats both groups, and calculateTotal doubles maxTotal under
                // the same flag so that currentTotal ends equal to it.
                if (JMC.UseBNR)
                {
                    foreach (Folder myFolder in _goodFolders)
                    {
                        if (myFolder is GhostFolder)
                            continue;
                        learnFolder(myFolder, mood.Good, ClassifyMethod.BNR);
                    }

                    JMC.Commit();

                    foreach (Folder najoFolder in _junkFolders)
                    {
                        if (najoFolder is GhostFolder)
                            continue;
                        learnFolder(najoFolder, mood.Junk, ClassifyMethod.BNR);
                    }
                    JMC.Commit();
                }
            }
            catch (ThreadAbortException ex)
            {
                Logger.log("TrainingProcessor ", ex);
                cancel();
            }
            catch (Exception e)
            {
                Logger.log("TrainingProcessor ", e);
                MessageBox.Show(e.Message, "Training Fatal Error !");
                cancel();
            }
            finally
            {
                // Runs on success, cancellation and error alike, so messages learned before a
                // failure are still committed.
                JMC.Commit();
            }
            Logger.log(string.Concat("Finish Training - Links Good =" , goodLinks, " JunkLinks=", junkLinks));
        }

        
        /// <summary>
        /// Counts every message in non-ghost folders, including those marked for delete, because
        /// learnFolder advances currentTotal for them too. Example: good folders of 30 and 20
        /// messages and a junk folder of 50 give 100, or 200 with BNR.
        /// </summary>
        protected void calculateTotal()
        {

            maxTotal = 0;

            foreach (Folder myFolder in _goodFolders)
            {
                if (myFolder is GhostFolder)
                    continue;
                maxTotal += myFolder.Count;
            }

            foreach (Folder najoFolder in _junkFolders)
            {
                if (najoFolder is GhostFolder)
                    continue;
                maxTotal += najoFolder.Count;
            }

            // BNR
            if (JMC.UseBNR)
            {
                maxTotal = maxTotal*2;
            }
        }

        protected int currentTotal;
        protected int maxTotal;

        protected int goodLinks;
        protected int junkLinks;

        /// <summary>
        /// i and currentTotal advance for every message, skipped ones included. A cancel breaks the
        /// loop, but the final progress call still reports the partial counts.
        /// </summary>
        public void learnFolder(Folder f, mood mood, ClassifyMethod method)
        {
            int i = 0;
            int max = f.Count;
            foreach (_veltavo.org.messaging.Message m in f)
            {
                if (hasCanceleled())
                    break;
                if (!m.IsMarkedForDelete())
                {
                    // The BNR pass passes the mood straight to learnBNR, while the normal pass
                    // picks learnGood or learnJunk from it.
                    ClassifiedMessage cm = JMC.classifyMessage( m, method );
                    if ( method == ClassifyMethod.BNR)
                    {
                        JMC.learnBNR(cm,mood);
                    }
                    else if (mood.Good == mood)
                    {
                        JMC.learnGood( cm);
                    }
                    else
                    {
                        JMC.learnJunk(cm);
                    }
                    
                }
                
                
                
                //progress message
                if ( (i % 5 )== 0)
                {
                    // Fires at i = 0, 5, 10 and so on, before i is incremented, so the first
                    // report shows 0 done.
                    onMakeProgress( 1, i, max , currentTotal, maxTotal, f.FullName);
                }
                if ((i % 500)==0)
                {
                    // Collects at i = 0, 500, 1000 and so on, which includes the start of every
                    // folder.
                    GC.Collect();
                }
                
                i++;
                currentTotal++;
            }
            
            
            // After a full pass i equals max, so listeners see the folder as complete.
            onMakeProgress(1, i, max, currentTotal, maxTotal, f.FullName);
        }
    }
}
