using System;
using System.Collections;
using System.IO;
using _veltavo.org.messaging;
using _veltavo.org.util;

namespace renraVia.org.JMController.blockList
{
	/// <summary>
	/// The trusted (White) and the blocked (Black) sender lists.
	/// </summary>
	public class BlockListManager
	{
		private BlockList _white;
		private BlockList _black;

		public BlockListManager(string whiteFile, contactItemsProvider whiteProvider, string blackFile, contactItemsProvider blackProvider)
		{
			_white = new BlockList(whiteFile, whiteProvider);
			_black = new BlockList(blackFile, blackProvider);
		}

		public BlockList White
		{
			get { return _white; }
			set { _white = value; }
		}

		public BlockList Black
		{
			get { return _black; }
			set { _black = value; }
		}
	}

	/// <summary>
	/// A list of sender addresses kept in a text file, one address a line, lower-cased.
	/// </summary>
	public class BlockList
	{
		private string _fileName;
		private contactItemsProvider _provider;
		private ArrayList _adresses = new ArrayList();

		/// <summary>
		/// Loads the file; a missing or unreadable file gives an empty list.
		/// </summary>
		public BlockList(string fileName, contactItemsProvider provider)
		{
			_fileName = fileName;
			_provider = provider;
			try
			{
				if (File.Exists(fileName))
				{
					foreach (string line in File.ReadAllLines(fileName))
					{
						AddContact(line);
					}
				}
			}
			catch (Exception e)
			{
				Logger.log("BlockList " + fileName, e);
			}
		}

		/// <summary>
		/// A copy of the addresses, for showing them.
		/// </summary>
		public ICollection Items
		{
			get { lock (_adresses) { return (ArrayList)_adresses.Clone(); } }
		}

		/// <summary>
		/// A copy with its own addresses (the settings window edits a copy), same file and provider.
		/// </summary>
		public object Clone()
		{
			BlockList copy = (BlockList)MemberwiseClone();
			copy._adresses = (ArrayList)Items;
			return copy;
		}

		/// <summary>
		/// True when the bare address of the message's sender is in the list.
		/// </summary>
		public bool isEnlisted(Message aMessage)
		{
			string adress = aMessage.FromAdress;
			lock (_adresses)
			{
				return adress != null && _adresses.Contains(adress.Trim().ToLower());
			}
		}

		/// <summary>
		/// Adds an address once (the part within &lt;&gt; when there is one); blank ones are ignored.
		/// </summary>
		public void AddContact(string adress)
		{
			if (adress == null || adress.Trim().Length == 0)
			{
				return;
			}
			adress = analysing.AdressParser.extractAdress(adress.Trim()).Trim();
			lock (_adresses)
			{
				if (!_adresses.Contains(adress))
				{
					_adresses.Add(adress);
				}
			}
		}

		public void DeleteContact(string adress)
		{
			if (adress != null)
			{
				lock (_adresses)
				{
					_adresses.Remove(adress.Trim().ToLower());
				}
			}
		}

		/// <summary>
		/// Writes the list to its file.
		/// </summary>
		public void persist()
		{
			lock (_adresses)
			{
				File.WriteAllLines(_fileName, (string[])_adresses.ToArray(typeof(string)));
			}
		}

		/// <summary>
		/// Adds every address the provider knows (for example the contacts' e-mail addresses).
		/// </summary>
		public void updateItemsUsingProvider()
		{
			foreach (object item in _provider.getItems())
			{
				if (item != null)
				{
					AddContact(item.ToString());
				}
			}
		}
	}
}
