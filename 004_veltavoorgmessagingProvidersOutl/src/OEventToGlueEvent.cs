/*
 * Adapts an Office command bar button click to a dButtonClick delegate, passing on only the
 * button's caption and the cancel flag by reference.
 */
using Microsoft.Office.Core;

namespace _veltavo.org.messaging.Providers.Outlook
{
    public class OEventToGlueEvent
    {
        private dButtonClick myEvent;
							
			  public OEventToGlueEvent(dButtonClick theEvent)
            {
             this.myEvent = theEvent;
              }
				
		  public void Handler(CommandBarButton Ctrl, ref bool CancelDefault)
        {
				myEvent (Ctrl.Caption,ref CancelDefault);
        }
			
    }
}
