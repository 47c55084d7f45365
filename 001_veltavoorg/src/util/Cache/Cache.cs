using System;
using System.Windows.Forms;
using Perst;

namespace _veltavo.org.util.Cache
{
	[Serializable] 
	public class CacheRoot : Persistent 
	{ 
		internal Index dbHREFs;

		public CacheRoot() 
		{
		}
	} 

	[Serializable] 
	public class HRefEntry : Persistent 
	{ 
		internal long _expire;  // to update
		internal int visited; // how many
		internal string _data; // data
		internal string _data2; // data
		public HRefEntry() : this("","")
		{
		}
		public HRefEntry(string data, string data2)
		{
			// Entries expire seven days after construction; a set that merges into an existing
			// entry takes the new value's expiry.
			_expire = DateTime.Now.AddDays(7.0).Ticks;
			_data = data;
			_data2 = data2;
			visited = 0;
		}
		public string Data
		{
			get
			{
				return _data;
			}
		}
		public string Data2
		{
			get
			{
				return _data2;
			}
		}
	} 

	[Serializable] 
	public class Cache
	{
		[NonSerialized()]
		internal Storage db;
		internal int _updateCount; // for commit after 500 updates
		[NonSerialized()]  
		internal CacheRoot dbRoot; // Root entry of Perst database.
		public Cache(string dbName)
		{
			db = StorageFactory.Instance.CreateStorage();
			// On failure the file is deleted and recreated once, so a corrupt cache loses all
			// entries rather than stopping startup.
			if (!openDB(dbName))
			{
				// error opening, delete and try again
				deleteDatabase(dbName);
				Logger.log("Create new Cache DB");
				if (!openDB(dbName))
				{
					// fatal error oo
					throw new Exception("Cache fatal error opening DB : "+dbName);
				}
			}
		}
		internal static int pagePoolSize = 5*1024*1024; // 5 MB 
		public HRefEntry this[string href]
		{
			get
			{				
				HRefEntry ret;
				lock(this)
				{
					var entry = (HRefEntry)dbRoot.dbHREFs.Get(href);	
					// Expired entries read as absent but stay in the index; only a later set
					// overwrites their data and expiry.
					if (entry != null && DateTime.Now.Ticks < entry._expire)
					{
						// Each hit counts as an update, so reads also advance the counter toward
						// the next commit.
						entry.visited++;
						_updateCount++;
						entry.Modify();
						ret = entry;				
					}
					else
					{
						ret = null;
					}
				}
				return ret;
			}
			set
			{
				try
				{
					HRefEntry e ;
					lock(this)
					{
					    e = (HRefEntry)dbRoot.dbHREFs.Get(href);
						if (e == null)
						{
							dbRoot.dbHREFs.Put(new Key(href),value);
							_updateCount++;
						}
						else
						{
							// A null field in the new value keeps the stored one, so a partial
							// update changes only the fields given.
							if (value._data != null)
								e._data = value._data;
							if (value._data2 != null)
								e._data2 = value._data2;
							e._expire = value._expire;
							e.Modify();
							_updateCount++;
						}
						// commit all 500 values to avoid out of memory
						if (_updateCount % 500 == 0)
							db.Commit();
					}
				}
				catch (Exception e)
				{
					Logger.log("href="+href+" value="+value, e);
				}
			}
		}

		// open the database
		private Boolean openDB(string dbName)
		{
			bool ret = true;
			try
			{			
			db.Open(dbName, pagePoolSize); // open with 5MB page_pool
			dbRoot = (CacheRoot)db.Root; // your who database will be saved to this object				
			if (dbRoot == null)
			{
				// no db yet, create new and save
				dbRoot = new CacheRoot();
				// for my records : if you need > 1024 put the size to 65536
				db.SetProperty("perst.object.index.init.size", 1024);
				// Unique string index keyed by href.
				dbRoot.dbHREFs = db.CreateIndex(typeof(String), true);
				db.Root = dbRoot;
				db.Commit();				
			}			
			}
			catch (Exception e)
			{
				Logger.log("Cache.openDB:"+e.Message);
				// Closes a half-opened storage so the retry can open the same file again.
				try 
				{					
					if (db != null && db.IsOpened())
						db.Close();
				}
				catch (Exception e2)
				{
					Logger.log("Cache.openDB in Exception Handler:"+e2.Message);
				}
				ret = false;
			}
			return ret;
		}
		// delete the database
		private void deleteDatabase(string dbName)
		{
			if (System.IO.File.Exists(dbName))
				System.IO.File.Delete(dbName);
		}

		// all good -- save/commit changes
		public void close() 
		{
			// Closing twice is harmless; a storage that was never opened is left alone.
			if (db.IsOpened())
			{
				db.Commit();	
				db.Close();	
			}
		}

		internal protected static string MESSAGE_COUNT = "***MESSAGE!COUNT***";
	}
}
