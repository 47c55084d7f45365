/*
 * Trains the classifier on the good and junk folder lists in lockstep: each pass learns the next
 * good folder, then the next junk folder, skipping any GhostFolder entries.
 */
using System;
using System.Collections;

using _veltavo.org;
using _veltavo.org.util;

using _veltavo.org.messaging;
using renraVia.org.JMController.database;
using renraVia.org.JMController;

namespace renraVia.org.jcCore.messaging
{
	public class TrainingProofProcessor:TrainingProcessor
	{
		
		public TrainingProofProcessor(IList goodFolders,IList junkFolders,JunkMessagesController theMessagesAI)
			:base(goodFolders, junkFolders, theMessagesAI)
		{
			
		}

		protected override void process()
		{
			Logger.log("Start TrainingProofProcessor");
			// The running count is cleared before calculateTotal runs, so progress starts from
			// zero on each run.
			currentTotal = 0;	
			calculateTotal();
			try
			{
				IEnumerator goodIt = _goodFolders.GetEnumerator();	
				goodIt.Reset();
				IEnumerator junkIt = _junkFolders.GetEnumerator();								
				junkIt.Reset();
				int cFinished=0;
				// cFinished holds one bit for each list whose MoveNext has failed, so the loop stops
				// only when both lists are done, whatever their lengths.
				while(cFinished < 3)
				{
					if(goodIt.MoveNext())
					{
						Folder FD = (Folder)goodIt.Current;
						if(!(FD is GhostFolder))
						{
							learnFolder(FD,mood.GOOD,ClassifyMethod.ALLMESSAGES);	
						}
					}
					else
					{
						cFinished|=1;
					}
					if(junkIt.MoveNext())
					{
						Folder FD = (Folder)junkIt.Current;
						if(!(FD is GhostFolder))
						{
							learnFolder(FD,mood.JUNK,ClassifyMethod.ALLMESSAGES);
						}
					} 
					else 
					{
						cFinished|=2;
					}
				}
			}
			catch (Exception e)
			{
				Logger.log("TrainingProofProcessor ", e);
				cancel();
			}
			JMC.Commit();
			Logger.log("Finished TrainingProofProcessor");
		}
	}
}
