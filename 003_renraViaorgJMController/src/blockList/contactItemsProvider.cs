/*
 * Defines a source of contact items, and a file-backed source that reads one item per line.
 */
using System;
using System.Collections;
using System.IO;
using _veltavo.org.util;

namespace renraVia.org.JMController.blockList
{
	public abstract class contactItemsProvider
	{
		public abstract IList getItems();
	}

	public class FileBasedContactProvider : contactItemsProvider
	{
		private String _fileName;
		public FileBasedContactProvider(String fileName)
		{
			this._fileName = fileName;
		}
		
		public override IList getItems()
		{
			IList items = new ArrayList();
			FileStream fs = null;
			int count = 0;
			try
			{
				Logger.log("fileBasedContactProvider " + _fileName);
				fs = new FileStream(_fileName, FileMode.Open);
				StreamReader r = new StreamReader(fs);
				String line = "";
				while (line != null)
				{
					line = r.ReadLine();
					// Lines whose trimmed length is 2 or less are skipped, and kept lines are
					// added untrimmed.
					if (line != null && line.Trim().Length > 2)
					{
						items.Add(line);
						count++;
					}
				}
			}
			catch (FileNotFoundException fnfe)
			{
				Logger.log("contactList " + fnfe);
				// On a missing file or any other read error the error is logged and the items read
				// so far, possibly none, are returned; count records -2 or -1.
				count = - 2;
			}
			catch (Exception e)
			{
				Logger.log("contactList " + e);
				count = - 1;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
            }
            return items;
		}
	}
}
