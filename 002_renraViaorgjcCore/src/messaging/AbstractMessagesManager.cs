/*
 * Base class that keeps the JunkMessagesController given at construction and exposes it read-only
 * as JMC.
 */
using renraVia.org.JMController;
/*
 * Created on 27.07.2003
 *
 */

namespace renraVia.org.jcCore.messaging {
	public abstract class AbstractMessagesManager {
		
		private JunkMessagesController _messagesAI;
		public AbstractMessagesManager(JunkMessagesController theMessagesAI) {
			this._messagesAI=theMessagesAI;
		}
		
		public JunkMessagesController JMC{
			get { 
				return this._messagesAI; 
			}
		}

	}
}
