/*
 * Persists classifier token counts in a Perst storage file. The storage root holds a name-to-slot
 * table, a string-keyed info index for properties, the version and the message totals, an index of
 * learned-message hashes, and a fixed array of token indices. Each token category is mapped to one
 * slot of that array, and tokens are keyed either by a 64-bit hash or by their identifier name.
 * Opening goes through openDBImpl, which creates the structure on first use and loads the stored
 * message totals; learning and forgetting change per-token good and bad counts, and Commit or
 * close writes them out.
 */
using System;
using renraVia;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.classifying;
using Perst;

namespace renraVia.org.JMController.database.renravia
{
	public class RenraViaDB:JCDatabase
	{
		/// <summary>
		/// Connection type name used when registerUser builds a new ConnectionInfo.
		/// </summary>
		public const System.String TYPENAME = "RENRAVIA";
        [NonSerialized()]
        internal Storage storage;
        
		[NonSerialized()]
		internal Root dbRoot;
		/// <summary>
		/// Number of new token records created since the last periodic commit in requestClassifyer.
		/// </summary>
		private int updatedRecords;

        /// <summary>
        /// Written into newly created databases; it equals NEEDED_DATABASE_VERSION, so such
        /// databases pass IsDatabaseValid.
        /// </summary>
        public override System.Version DATABASE_VERSION
        {
		    get
		    {
				return new System.Version(6, 0, 2, 0);
			}
        }

        /// <summary>
        /// Chooses Int64 hash keys or string keys. It only decides the key type of indices created
        /// together with a new root, while getClassifyer and requestClassifyer key by its current
        /// value.
        /// </summary>
        public bool Hashed
        {
            get
            {
                return _hashed;
            }
            set
            {
                _hashed = value;
            }
        } bool _hashed=true;
		
		/// <summary>
		/// Maps a category name to its Index so the name table is read once per category. It is
		/// cleared in close because its entries belong to the storage being closed.
		/// </summary>
		private System.Collections.Hashtable indexCache = new System.Collections.Hashtable();
		
		public RenraViaDB()
		{
			// setup file dialouge
			this.saveFileDialog1.DefaultExt = "*.jcdb";
			this.saveFileDialog1.Filter = "\"RenraVia Database\"|*.jcdb";
			
			this.openFileDialog1.DefaultExt = "*.jcdb";
			this.openFileDialog1.Filter = "\"RenraVia Database\"|*.jcdb";
		}

        /// <summary>
        /// Example: with instance C:/db/alice and previous user alice, the base becomes C:/db and
        /// bob's store opens at C:/db/bob. An earlier openDB is required, since _DBConfig supplies
        /// the path.
        /// </summary>
        public override void registerUser(System.String userName, System.Object data)
        {
            // openDB replaces _DBConfig, so the user registered before is taken off its path to
            // keep each user directly below the base path.
            System.String basePath = this._DBConfig.Instance;
            if (this._user != null && basePath.EndsWith("/" + this._user))
                basePath = basePath.Substring(0, basePath.Length - this._user.Length - 1);
            base.registerUser(userName,data);
            this.openDB(new ConnectionInfo(TYPENAME, basePath + "/" + userName));
        }

        /// <summary>
        /// Maps a category name to one of the root's token indices. Known names reuse their stored
        /// slot; a new name takes the next free slot (the current table size), and that assignment
        /// is committed at once. Once 48 names exist, all further names share the last slot, index
        /// 48, without a name record.
        /// </summary>
        private Index getIndex(System.String name)
        {
            // Refreshed on each call so the root used here is the one of the currently open
            // storage.
            this.dbRoot = ((Root)storage.Root);

            Index cache = ((Index)this.indexCache[name]);
            if (cache != null)
                return cache;

            // find-index
            MetaIndexRecord ix = ((MetaIndexRecord)this.dbRoot.indicesMeta[name]);
            int indexNum = 0;

            if (ix != null)
            {
                indexNum = ix.ix;
            }
            else if (ix == null)
            {
                int gotmaxindices = (this.dbRoot.indices.Length - 1); // 48
                int size = this.dbRoot.indicesMeta.Size();
                if (size < gotmaxindices)
                {
                    indexNum = size;
                    this.dbRoot.indicesMeta.Put(new MetaIndexRecord(indexNum, name));
                    this.storage.Commit();
                }
                else
                {
                    indexNum = gotmaxindices;
                    _veltavo.org.util.Logger.log("RenraViaDatabase Reached end of Indexes for ["+name+"] uses "+gotmaxindices+" Index : max="+gotmaxindices+" size="+size);
                }
            }

            cache = this.dbRoot.indices[indexNum];
            this.indexCache[name] = cache;

            return cache;
        }

        /// <summary>
        /// Opens the storage file with a 48 MiB page pool. When the file has no root yet, it builds
        /// the whole root (name table, info index with the version record, message-hash index and
        /// maxIndices + 1 token indices) and commits. Returns true whenever opening succeeds; on
        /// any exception the storage is closed if open and the exception is rethrown.
        /// </summary>
        private bool initDB(System.String dbName)
        {
            bool gotNewDBset = false;
            
            try
            {
                long workingSet = System.Environment.WorkingSet;
                _veltavo.org.util.Logger.log("RenraViaDB : Working Set=" + workingSet);
                storage.Open(dbName, pagePoolSize);
                this.dbRoot = ((Root)storage.Root);
                if (this.dbRoot == null)
                {
                    this.dbRoot = new Root();
                    // create the 'name' index
                    this.dbRoot.indicesMeta = storage.CreateFieldIndex(typeof(MetaIndexRecord), "name", true);
                    this.dbRoot.dbInfo = storage.CreateIndex(typeof(System.String), true);

                    InfoRecordPersistent vers = new InfoRecordPersistent();
                    vers.info = this.DATABASE_VERSION.ToString();
                    vers.infoLong = "RenraVia database created at " + System.DateTime.Now;
                    this.dbRoot.dbInfo.Put(new Key(KEY_DBVERSION), vers);
                    
                    this.dbRoot.dbMessageControl = storage.CreateIndex(typeof(System.String), true);
                    // 49 slots: 48 for named categories plus the shared overflow slot used by
                    // getIndex.
                    this.dbRoot.indices = new Index[maxIndices + 1];

                    for (int i = 0; i < (maxIndices + 1); i++)
                    {
                        if (this._hashed)
                        {
                            this.dbRoot.indices[i] = storage.CreateIndex(typeof(System.Int64), true);
                        }
                        else
                        {
                            this.dbRoot.indices[i] = storage.CreateIndex(typeof(System.String), true);
                        }
                    }

                    storage.Root = this.dbRoot;
                    this.storage.Commit();
                    
                    gotNewDBset = true;
                }
                gotNewDBset = true;
            }
            catch (System.Exception e)
            {
                _veltavo.org.util.Logger.log("RenraViaDB.openDB:", e);
                try {
					if (storage.IsOpened())
						storage.Close();
				}
				catch (System.Exception es) {
					log("RenraViaDB.openDB:"+es.Message);
				}
				throw e;

            }

            return gotNewDBset;
        }

        
        public override bool IsDatabaseValid
        {
            get
            {
                if ( this.OPEN_DATABASE_VERSION == null )
                    return false;

                if (new System.Version(this.OPEN_DATABASE_VERSION) < NEEDED_DATABASE_VERSION)
                    return false;

                return true;
            }
        }

        public override String GetSystemPropery(System.String key)
        {
            return GetPropery(key);
        }

        /// <summary>
        /// Returns null when the key has no record or the record holds no text. Properties, system
        /// properties, the version record and the message totals all live in dbInfo, so their keys
        /// share one namespace.
        /// </summary>
        public override System.String GetPropery(System.String key)
        {
            InfoRecordPersistent p = ((InfoRecordPersistent)dbRoot.dbInfo.Get(key));
            if ( p == null ) 
                return null;
            else if (p.info == null)
                return null;
            else
                return p.info;
        }
        
        public override void SetSystemProperty(System.String key, System.String avalue)
        {
             SetProperty(key,avalue);
        }
        /// <summary>
        /// A new key gets a fresh record; an existing record is updated in place and marked with
        /// Modify so the next commit writes it. Nothing is committed here.
        /// </summary>
        public override void SetProperty(System.String key, System.String avalue)
        {
            InfoRecordPersistent p = ((InfoRecordPersistent)dbRoot.dbInfo.Get(key));
            if (p == null)
            {
                p = new InfoRecordPersistent();
                p.info = avalue;
                this.dbRoot.dbInfo.Put(new Key(key), p);
            }
            else
            {
                p.info = avalue;
                p.Modify();
            }
        }

        // returns null if unknown
        public override System.String OPEN_DATABASE_VERSION
        {
            get
            {
                // Returns null on a closed database, when the info index is missing or cannot be
                // read, or when no version record exists.
                if (this.dbRoot == null) return null;
                try
                {
                    if (this.dbRoot.dbInfo == null)
                        return null;
                }
                catch
                {
                    return null;
                }
                InfoRecordPersistent p = ((InfoRecordPersistent)this.dbRoot.dbInfo.Get(KEY_DBVERSION));
                if ( p == null ) 
                    return null;
                else if (p.info == null)
                    return null;
                else
                    return p.info;
            }
        }

        public override string DatabaseDispalName
        {
            get { return "RenraVia"; }
        }
        public override string DatabaseInstance
        {
            get { return this._DBConfig.Instance; }
        }

        /// <summary>
        /// Sums the entry counts of every slot that has a name record in the table; returns -1
        /// while no database is open.
        /// </summary>
        public override int TokenCount
        {
            get
            {
                if ((dbRoot == null) || (dbRoot.indices == null))
                    return -1;
                int count = 0;
                foreach (MetaIndexRecord ix in dbRoot.indicesMeta)
                {
                    Index i = this.dbRoot.indices[ix.ix];
                    count += i.Count;
                }
                return count;
            }
        }

        public override int SingleTokens
        {
            get
            {
                if (this.dbRoot == null)
                    return -1;
                return this.TokenCount;
            }
        }

        /// <summary>
        /// Returns the same total as TokenCount, as does SingleTokens.
        /// </summary>
        public override int DoubleTokens
        {
            get
            {
                if (this.dbRoot == null)
                    return -1;
                return this.TokenCount;
            }
        }

        /// <summary>
        /// Works on a clone, so the caller's config is untouched; Cancel returns the clone with
        /// State set to Abort. CheckFileExists is off so a file name for a new database can be
        /// chosen.
        /// </summary>
        protected internal override ConnectionInfo showChangeDialog(ConnectionInfo config)
        {
            ConnectionInfo disp = config.Clone();
            this.openFileDialog1.Title = "Open RenraVia database";
            this.openFileDialog1.FileName = disp.Instance;
            this.openFileDialog1.CheckFileExists = false;

            System.Windows.Forms.DialogResult result = this.openFileDialog1.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                disp.State = OpeningState.Abort;
                return disp;
            }

            disp.Instance = this.openFileDialog1.FileName;
            return disp;

        }

        /// <summary>
        /// Closes any open storage and opens the file named by config.Instance. OK means the
        /// version is current and the message totals are loaded. Outdated returns early and leaves
        /// _messageCount as it was. CanNotConnect is returned when initDB reports failure.
        /// Exceptions are logged, the storage is closed, and the exception is rethrown.
        /// </summary>
        protected internal override JCConnectionState openDBImpl(ConnectionInfo config)
        {
            close();
            
            _veltavo.org.util.StoppWatch.START();

            this.storage = StorageFactory.Instance.CreateStorage();
            
            try
            {
                if (this.initDB(config.Instance))
                {
                    if (!IsDatabaseValid)
                    {
                        return JCConnectionState.Outdated;
                    }

                    // The totals object is the record stored in dbInfo under MESSAGE_COUNT, so the
                    // counts changed by learned and doForget are that stored record. A missing
                    // record is created and committed.
                    this._messageCount = ((TokenCount)this.dbRoot.dbInfo.Get(MESSAGE_COUNT));
                    if (this._messageCount == null)
                    {
                        this._messageCount = new TokenCount();
                        this.dbRoot.dbInfo.Put(new Key(MESSAGE_COUNT), this._messageCount);
                        this.storage.Commit();
                    }
                    return JCConnectionState.OK;
                }
            }
            catch (System.Exception e)
            {
                _veltavo.org.util.Logger.log("RenraViaDB init error!", e);
                close();
                throw e;
            }
            
            log("DB loaded :" + this.ToString() + " in " + _veltavo.org.util.StoppWatch.STOP());
            return JCConnectionState.CanNotConnect;// CONNECTION ERROR		
        }

        
        private void deleteDatabase(System.String dbName)
        {
            if (System.IO.File.Exists(dbName))
                System.IO.File.Delete(dbName);
        }

        /// <summary>
        /// Commits before closing so pending token counts, properties and hash records are written;
        /// references are dropped only when the storage was open.
        /// </summary>
        protected internal override void close()
        {
            this.indexCache.Clear();
            if (this.storage != null)
            {
                if (this.storage.IsOpened())
                {
                    this.storage.Commit();
                    this.storage.Close();

                    // sets every reference to null to free resources
                    this.storage = null;
                    this.dbRoot = null;
                }
            }
        }

        public void exportXML(System.IO.StreamWriter writer)
        {
            storage.ExportXML(writer);
        }

        public override void doForget()
        {
            base.doForget();
        }

        public override void learned()
        {
            base.learned();
        }

        /// <summary>
        /// Looks the message up by its strong hash: returns Unknown when it was never registered,
        /// otherwise the mood it was learned with.
        /// </summary>
        public override mood IsMessageKnown(_veltavo.org.messaging.Message message)
        {
            ControlMessage control = ((ControlMessage)this.dbRoot.dbMessageControl.Get(message.GetStrongHashCode()));
            if (control == null)
            {
                return mood.Unknown;
            }
            else
            {
                return control.Type;
            }
        }

        /// <summary>
        /// Stores the mood and the tokenizer level and settings under the hash; nothing is
        /// committed here.
        /// </summary>
        public override void RegisterMessageHash(System.String messageHash, mood type, TokenizerType tokenizerType)
        {
            ControlMessage control=new ControlMessage(type,tokenizerType);
            this.dbRoot.dbMessageControl.Put(new Key(messageHash), control);
        }

        public override void UnRegisterMessageHash(System.String messageHash)
        {
            this.dbRoot.dbMessageControl.Remove(messageHash);
        }

#region DANGERZONE this interacts with root!
        /// <summary>
        /// Read-only lookup used by query. It returns null for a token that was never learned,
        /// which calculateClassifyerPropability treats as no data.
        /// </summary>
        private TokenCount getClassifyer(classifyer token)
        {
            Perst.GenericIndex index = (Perst.GenericIndex)getIndex(token.Category);
            if (this._hashed)
            {
                return (TokenCount)index[token.GetHash64()];
            }
            else
            {
                return (TokenCount)index[token.IdentifyerName];
            }
        }
        /// <summary>
        /// Lookup that creates and stores an empty record when none exists. Every 100000 new
        /// records trigger a commit and restart the count. A StorageError is logged, and whatever
        /// record was reached is returned, possibly null.
        /// </summary>
        private TokenCount requestClassifyer(classifyer token)
        {
            TokenCount rec = null;
            try
            {
                Perst.GenericIndex index = (Perst.GenericIndex)getIndex(token.Category);
                if (this._hashed)
                {
                    rec = (TokenCount)index[token.GetHash64()];
                }
                else
                {
                    rec = (TokenCount)index[token.IdentifyerName];
                }
                if (rec == null)
                {
                    rec = new TokenCount();
                    if (this._hashed)
                    {
                        index[token.GetHash64()] = rec;
                    }
                    else
                    {
                        index[token.IdentifyerName] = rec;
                    }
                    
                    updatedRecords++;

                    if (updatedRecords % 100000 == 0) {
                        this.Commit();
                        updatedRecords = 0;
                    }
                }
                return rec;
            }
            catch (StorageError se)
            {
                _veltavo.org.util.Logger.log("RenraViaDB: Error storing " + token + " into database", se);
            }
            return rec;
        }


        public override void Commit()
        {
            this.storage.Commit();
        }

        /// <summary>
        /// Fills in each token's probability, skipping tokens already calculated unless
        /// calculateAll is set. The tokens are changed in place and the same matrix is returned.
        /// </summary>
        public override ClassifyerMatrix query(ClassifyerMatrix theTokens, bool calculateAll)
        {
            lock (this)
            {
                System.Collections.IDictionaryEnumerator tokenEnum = theTokens.GetClassifyerCountEnumerator();
                while (tokenEnum.MoveNext())
                {
                    classifyer token = (classifyer)tokenEnum.Key;
                    if ((calculateAll)||(!token.IsCalculated))
                    {
                        TokenCount rec = this.getClassifyer(token);
                        calculateClassifyerPropability(rec,token);
                    }
                }
                return theTokens;
            }
        }

        /// <summary>
        /// Adds each token's count in the matrix multiplied by numAppearence, so a token seen 3
        /// times with numAppearence 2 adds 6. startLearning must have set a mood other than Idle,
        /// or the first token throws.
        /// </summary>
        public override void learnBatch(ClassifyerMatrix theTokens, int numAppearence)
        {
            {
                System.Collections.IDictionaryEnumerator tokenEnum = theTokens.GetClassifyerCountEnumerator();
                while (tokenEnum.MoveNext())
                {
                    renraVia.org.JMController.classifying.classifyer token = (renraVia.org.JMController.classifying.classifyer)tokenEnum.Key;
                    int tokenAppearence= ((int)tokenEnum.Value);
                    tokenAppearence = tokenAppearence * numAppearence;
                    this.learn(token, tokenAppearence);
                }
            }
        }

        /// <summary>
        /// Mirror of learnBatch that subtracts the same products; the same learning-mood rule
        /// applies.
        /// </summary>
        public override void forgetBatch(ClassifyerMatrix theTokens, int numAppearence)
        {
            {
                System.Collections.IDictionaryEnumerator tokenEnum = theTokens.GetClassifyerCountEnumerator();
                while (tokenEnum.MoveNext())
                {
                    renraVia.org.JMController.classifying.classifyer token = (renraVia.org.JMController.classifying.classifyer)tokenEnum.Key;
                    int tokenAppearence = ((int)tokenEnum.Value);
                    tokenAppearence = tokenAppearence * numAppearence;
                    this.forget(token, tokenAppearence);
                }
            }
        }

        /// <summary>
        /// Good adds to the good count and Bad to the bad count; any other non-Idle mood still
        /// creates the record but changes no count. Errors other than the mood check are logged and
        /// not rethrown.
        /// </summary>
        private void learn(classifyer token, int numAppearence)
        {
            if (this._learningMood != mood.Idle)
            {
                lock (this)
                {
                    try
                    {
                        TokenCount rec = this.requestClassifyer(token);
                        
                        if (mood.Good == this._learningMood)
                        {
                            rec.GoodPLUS(numAppearence);
                        }
                        else if (mood.Bad == this._learningMood)
                        {
                            rec.BadPLUS(numAppearence);
                        }
                    }
                    catch (System.Exception e)
                    {
                        _veltavo.org.util.Logger.log("Error : RenraViaDB - learn : toke = " + token.Name + " | " + token, e);
                    }
                }
            }
            else
            {
                throw new System.Exception("Not in learning mode");
            }
        }

        // forget just removes it from the bayes-index..
        // tricky..
        private void forget(classifyer token, int numAppearence)
        {
            // Unlike learn, errors here are not caught. A missing record is created before
            // subtracting.
            if (this._learningMood != mood.Idle)
            {
                lock (this)
                {
                    TokenCount rec = this.requestClassifyer(token);
                    if (mood.Good == this._learningMood)
                    {
                        rec.GoodMINUS(numAppearence);
                    }
                    else if (mood.Bad == this._learningMood)
                    {
                        rec.BadMINUS(numAppearence);
                    }
                }
            }
            else
            {
                throw new System.Exception("Not in learning mode");
            }
        }
#endregion

        /// <summary>
        /// The database is closed first so everything is committed and the file released before it
        /// is copied. The default name is jcBackup plus the current file time, in the database's
        /// folder. The copy overwrites an existing file, errors are logged, and the database is
        /// always reopened.
        /// </summary>
        public override void backupDatabase()
        {
            this.close();
            try
            {

                this.saveFileDialog1.Title = "Backup RenraVia database";
                System.String filename = this.getPathOnly(this._DBConfig.Instance) + "\\jcBackup" + System.DateTime.Now.ToFileTime() + ".jcdb";

                this.saveFileDialog1.FileName = filename;
                this.saveFileDialog1.CheckFileExists = false;

                if (System.Windows.Forms.DialogResult.OK == this.saveFileDialog1.ShowDialog())
                {
                    System.IO.File.Copy(this._DBConfig.Instance, this.saveFileDialog1.FileName,true);
                }
            }
            catch (System.Exception e)
            {
                _veltavo.org.util.Logger.log("Copy Database ", e);
            }
            this.openDB(this._DBConfig);
        }

        /// <summary>
        /// Copies the chosen file over the current database file and then reopens it, so the
        /// restored contents replace the open ones.
        /// </summary>
        public override void restoreDatabase()
        {
            this.close();
            try
            {

                this.openFileDialog1.Title = "Restore RenraVia database";
                System.String filename = this.getPathOnly(this._DBConfig.Instance) + "\\jcBackup" + System.DateTime.Now.ToFileTime() + ".jcdb";

                this.openFileDialog1.FileName = filename;
                this.openFileDialog1.CheckFileExists = false;

                if (System.Windows.Forms.DialogResult.OK == this.openFileDialog1.ShowDialog())
                {
                    System.IO.File.Copy(this.openFileDialog1.FileName,this._DBConfig.Instance,true);
                }
            }
            catch (System.Exception e)
            {
                _veltavo.org.util.Logger.log("Copy Database ", e);
            }
            this.openDB(this._DBConfig);
        }

        public override bool deleteTrainingData()
        {
            return this.createNewDatabase();
       }
        /// <summary>
        /// Deleting the file makes openDB find no root and build a fresh structure, and the
        /// creation properties are then written. deleteTrainingData uses this same full recreation.
        /// </summary>
        protected override bool createNewDatabaseImp()
        {
            this.close();
            this.deleteDatabase(this._DBConfig.Instance);
            JCConnectionState res = this.openDB(this._DBConfig);
            this.InitNewDatabaseData();
            return res == JCConnectionState.OK;
        }


        public static System.Version NEEDED_DATABASE_VERSION = new System.Version(6, 0, 2, 0);

        /// <summary>
        /// Keys in dbInfo for the message totals and the version record.
        /// </summary>
        protected internal static System.String MESSAGE_COUNT = "***MESSAGE!COUNT***";
        protected internal static System.String KEY_DBVERSION = "***VERSION***";

        /// <summary>
        /// Page pool size of 48 MiB, passed to storage.Open.
        /// </summary>
        internal static int pagePoolSize = 48 * 1024 * 1024;
        /// <summary>
        /// Number of named category slots; one more index is created for overflow.
        /// </summary>
        internal static int maxIndices = 48;

	}


}
