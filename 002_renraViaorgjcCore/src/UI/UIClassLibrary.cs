/*
 * Declares the callback signature for handlers that receive update information.
 */
namespace renraVia.org.jcCore.UI
{
   public delegate void DoOnUpdate(renraVia.org.jcCore.update.UpdateInfo uinfo);
}
