/*
 * Wraps an Outlook explorer window so callers can add caption buttons to its "Menu Bar" and
 * "Standard" command bars and enable them by folder. addButton deletes any control with the same
 * caption, creates a new button, routes its click through OEventToGlueEvent and registers it.
 * Buttons given a folder-list key are grouped under that key in the activation table. On each
 * folder switch, activateActiveButtons disables every grouped button and re-enables the groups
 * whose list, according to the folder manager, contains the new folder's full path; buttons
 * registered without a key are left as they are.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;
using _veltavo.org.util;
using System.Collections;
using System.Windows.Forms;

namespace _veltavo.org.messaging.Providers.Outlook
{
    public class OutlookExplorer
    {
        /// <summary>
        /// Holds every button created here, whether or not it has a folder-list key.
        /// </summary>
        private IList _buttons;
        private Explorer _explorer;
        private IFolderManager _settings;
        /// <summary>
        /// Maps a folder-list string to the buttons that are enabled only in those folders;
        /// getActivationButtons creates each list the first time its key is used.
        /// </summary>
        private IDictionary _activationTable;

        public OutlookExplorer(Explorer explorer, IFolderManager settings)
        {
            _explorer = explorer;
            _settings = settings;
            _buttons = new ArrayList();
            _activationTable = new Hashtable();
            // Subscribing here lets folder switches drive button enabling for as long as the
            // explorer raises events to this object.
            _explorer.BeforeFolderSwitch += _explorer_BeforeFolderSwitch;
            _explorer.FolderSwitch += _explorer_FolderSwitch;
            _explorer.BeforeItemCopy += _explorer_BeforeItemCopy;
            _explorer.BeforeItemCut += _explorer_BeforeItemCut;
            _explorer.BeforeItemPaste += _explorer_BeforeItemPaste;
            _explorer.BeforeMove += _explorer_BeforeMove;
        }


        /// <summary>
        /// Null buttons are ignored, and a null folder list keeps the button out of the activation
        /// table, so folder switches never change its enabled state.
        /// </summary>
        private void registerButton(CommandBarButton button, string ActivationFolderList)
        {

            if (null != button)
            {
                _buttons.Add(button);
                if (ActivationFolderList != null)
                    getActivationButtons(ActivationFolderList).Add(button);
            }


        }
			/// <summary>
			/// Returns the list for a key and adds an empty one on first use, so every button
			/// registered with the same string shares one list.
			/// </summary>
			private IList getActivationButtons(string ActivationFolderList)
			{
				IList list = ((IList)_activationTable[ActivationFolderList]);
				if (list==null)
				{
					list = new ArrayList();
					_activationTable.Add(ActivationFolderList,list);
				}
				return list;
			}

			/// <summary>
			/// Reset returns both bars that addButton writes to to their built-in state.
			/// </summary>
			public void resetMenuBars()
			{
				CommandBar cbar;
				cbar = _explorer.CommandBars["Menu Bar"];
				cbar.Reset();
				cbar = _explorer.CommandBars["Standard"];
				cbar.Reset();
			}

			public void Activate()
			{
			  _explorer.Activate();
			}

        public void addMenuButton(object menuBarID, string caption, object image, dButtonClick  clickHandler, string ActionInSettingFolder)
        {

        
			addButton("Menu Bar",menuBarID, caption, image, clickHandler, ActionInSettingFolder);
        }

        /// <summary>
        /// A null bar ID makes addButton place the button directly on the Standard bar instead of
        /// inside a popup.
        /// </summary>
        public void addStandartButton(string caption, object image, dButtonClick clickHandler, string ActionInSettingFolder)
        {


            addButton("Standard",null, caption, image, clickHandler, ActionInSettingFolder);
        }


        /// <summary>
        /// With a menuBarID the button goes into the popup found by that ID on the named bar;
        /// without one it goes onto the bar itself. Any exception is logged and swallowed, so
        /// callers get no failure signal.
        /// </summary>
        public  void addButton(string menu,object menuBarID, string caption, object image, dButtonClick  clickHandler, string ActionInSettingFolder)
        {

            // Passed for every optional COM argument that is left out.
            object missing = System.Reflection.Missing.Value;

            //Fehlerbehandlung
            try
            {
               
                CommandBarButton newItem;
                CommandBarControls addbuttonControls= null;
                //Wenn BarID abgefragt wird
                if (menuBarID != null)
                {
                    CommandBarPopup menuButton = (CommandBarPopup)_explorer.CommandBars[menu].FindControl(missing, menuBarID, missing, missing, missing);
                   addbuttonControls = menuButton.Controls;

                   // Looking up a control by a caption that does not exist throws, which is only
                   // logged; a control that is found is deleted, so calling again with the same
                   // caption does not leave two buttons.
                   try
                   {
                      newItem = (CommandBarButton)menuButton.Controls[caption];
                       newItem.Delete(missing);
                   }
                   catch (System.Exception e)
                   {
                       
                       Logger.log("addMenuButton=" + caption + " at " + menu);
                   }


                }
				else
				{
                

					CommandBar menuButton = _explorer.CommandBars[menu];
					
						addbuttonControls = menuButton.Controls;
					try
					{
					newItem = (CommandBarButton)menuButton.Controls[caption];
						newItem.Delete(missing);
					}
					catch (System.Exception e)
					{
						Logger.log("addMenuButton="+caption+" at "+menu);
					}

				}



                // The button is registered before its caption, style and handler are set, so it
                // remains registered if one of those later steps throws.
                newItem = (CommandBarButton)addbuttonControls.Add(MsoControlType.msoControlButton,missing,missing,missing,missing);
                registerButton(newItem, ActionInSettingFolder);
                newItem.Caption = caption;
                 newItem.Style = MsoButtonStyle.msoButtonCaption;
				// An Image is put on the face through the clipboard, which replaces the clipboard
				// contents; any other non-null value is cast to int as a face ID, and a non-int
				// value makes the cast throw.
				if (image != null)
				{
					newItem.Style = MsoButtonStyle.msoButtonIconAndCaption;
					if (image is System.Drawing.Image )
					{
					newItem.CopyFace();
					Clipboard.SetDataObject(image);
                
					newItem.PasteFace();
					}
					else
					{
						newItem.FaceId = (int)image;
					}

				}
                

                //Add a handler to the Click event using the class 'OEventToGlueEvent'
                newItem.Click += new OEventToGlueEvent(clickHandler).Handler;
                // For example, the caption "Send" gives the tag "Send_TAG".
                newItem.Tag = caption + "_TAG";

                //Set this new control as visible
                newItem.Visible = true;
            }
            catch (System.Exception e)
            {
               Logger.log("addMenuButton exists=" + caption + " at "+menu,e);
            }
        
        }



        public  void Dispose()
        {

           
        }


        

        /// <summary>
        /// Applies the folder rules to the folder that is open now, for example right after buttons
        /// have been added.
        /// </summary>
        public void activateActiveButtons()
        {
            activateActiveButtons(_explorer.CurrentFolder);
        }

        /// <summary>
        /// Runs two passes: it first disables every keyed button, then enables each list whose
        /// folder list contains this folder's path. A button filed under several keys ends up
        /// enabled if any of them matches. Errors are logged under the before-switch handler's
        /// name.
        /// </summary>
        private void activateActiveButtons(MAPIFolder folder)
        {
            try
            {
                foreach (IList buttonList in _activationTable.Values)
                {
                    foreach (CommandBarButton button in buttonList)
                    {
                        button.Enabled = false;
                    }
                }

                foreach (string folderList in _activationTable.Keys)
                {
                    if (_settings.isFolderInList(OutlookFolder.getFullFolderPath(folder), folderList))
                    {

                        foreach (CommandBarButton button in getActivationButtons(folderList))
                        {
                            button.Enabled = true;
                        }
                    }
                }
                
           }
           catch (System.Exception e)
           {
               Logger.log("_explorer_BeforeFolderSwitch",e);
             }

        }



		/// <summary>
		/// Runs before the new folder is shown, so the buttons already match it when it appears;
		/// Cancel is never set.
		/// </summary>
		private void _explorer_BeforeFolderSwitch(object NewFolder, ref bool Cancel)
		{
            MAPIFolder newfolder = (MAPIFolder)NewFolder;
		 
            activateActiveButtons(newfolder);
		}
		/// <summary>
		/// This handler and the cut, move and paste handlers only log and leave Cancel unchanged,
		/// so those operations go ahead.
		/// </summary>
		private void _explorer_BeforeItemCopy(ref bool Cancel)
		{
		   Logger.log("_explorer_BeforeItemCopy ");
		}
		private void _explorer_BeforeItemCut(ref bool Cancel)
		{
		}
		private void _explorer_FolderSwitch()
		{
		}
		private void _explorer_BeforeMove(ref bool Cancel)
		{
		  Selection selection  = _explorer.Selection;
		  Logger.log("BeforeMove=" + selection.Count+ " cancel="+Cancel);
		}

		private void _explorer_BeforeItemPaste(ref object ClipboardContent, MAPIFolder Target, ref bool Cancel)
		{
			Logger.log("BeforeItemPast   Target=" + Target + " cancel=" + Cancel);
		}

    }
}
