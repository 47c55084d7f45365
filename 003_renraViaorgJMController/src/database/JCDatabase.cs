/*
 * Abstract base for a classifier token store, hosted as a Windows Forms control so it can own file
 * dialogs. It keeps the good and bad message totals, the current learning mood and a properties
 * dictionary, and it turns per-token good and bad counts into a clamped, rounded spam probability.
 * Callers set a mood with startLearning, let the subclass learn or forget token batches, and then
 * call learned or doForget, which adjust the message totals and return the mood to Idle.
 * Subclasses supply the storage, message-hash registration, properties and the dialogs for
 * opening, backup and restore.
 */
using System;
using System.Windows.Forms;
using System.Collections.Specialized;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.classifying;
using _veltavo.org.messaging;

namespace renraVia.org.JMController.database
{
	public abstract class JCDatabase:System.Windows.Forms.Control
	{
		protected System.Windows.Forms.OpenFileDialog openFileDialog1;
		protected System.Windows.Forms.SaveFileDialog saveFileDialog1;
		
		protected ConnectionInfo _DBConfig;
		protected mood _learningMood = mood.Idle;
		protected String _user;

		protected TokenCount _messageCount = new TokenCount();

		public abstract bool IsDatabaseValid{get;}
		public abstract Version DATABASE_VERSION{get;}
		public abstract String OPEN_DATABASE_VERSION{get;}
		
		public System.Collections.Specialized.StringDictionary Properties
		{
			get { return this.properties; }
			set { this.properties = value; }
		}

		private System.Collections.Specialized.StringDictionary properties = new System.Collections.Specialized.StringDictionary();
		
		protected JCDatabase()
		{
			InitializeComponent();
		}
		
		protected internal abstract void close();
		protected internal abstract ConnectionInfo showChangeDialog(ConnectionInfo config);
		protected internal abstract JCConnectionState openDBImpl(ConnectionInfo config);
		public abstract void Commit();

		/// <summary>
		/// The config is kept before opening so subclasses can later reopen the store or derive
		/// paths from it.
		/// </summary>
		protected internal JCConnectionState openDB(ConnectionInfo config)
		{
			this._DBConfig = config;
			return openDBImpl(config);			
		}
		
		public virtual void registerUser(String userName,Object data)
		{
			this._user = userName;
		}

		protected abstract bool createNewDatabaseImp();
        /// <summary>
        /// The subclass recreates the store first; the message totals are reset afterwards so they
        /// match the emptied database.
        /// </summary>
        public bool createNewDatabase()
        {
            bool v = createNewDatabaseImp();
            _messageCount.Reset();
            return v;
        }
		public abstract bool deleteTrainingData();
		public abstract void backupDatabase();
		public abstract void restoreDatabase();

		public abstract int SingleTokens{get;}
		public abstract int DoubleTokens{get;}
		public abstract string DatabaseDispalName{get;}
		public abstract string DatabaseInstance{get;}
        public abstract int TokenCount{get;}

		public abstract String GetPropery(String key);
        public abstract void SetProperty(String key, String avalue);
		public abstract String GetSystemPropery(String key);
        public abstract void SetSystemProperty(String key, String avalue);
        public abstract mood IsMessageKnown(_veltavo.org.messaging.Message message);
		public abstract void RegisterMessageHash(String messageHash, mood type, TokenizerType tokenizerType);
		public abstract void UnRegisterMessageHash(String messageHash);

		protected static void  log(String text)
		{
			_veltavo.org.util.Logger.log(text);
		}
		
		
		/// <summary>
		/// Records the creation time and the creating domain and user name as system properties,
		/// for a freshly created store.
		/// </summary>
		protected void  InitNewDatabaseData()
		{
            this.SetSystemProperty("CREATION", ""+System.DateTime.Now);
            this.SetSystemProperty("CREATIONBY", System.Environment.UserDomainName + "." + System.Environment.UserName);
		}
		
		public int BadMessagesCount
		{
			get { return _messageCount.Bad; }
		}
		
		public int GoodMessageCount
		{
			get { return _messageCount.Good; }
		}
		
		public int Count
		{
			get { return _messageCount.Good + _messageCount.Bad; }
		}

        // NOT SYNCHRONIZED
		public void  startLearning(mood learnmood)
		{
			_learningMood = learnmood;
		}
		
		/// <summary>
		/// Undoes one message of the current mood: Good lowers the good total, and any other mood
		/// lowers the bad total, neither below zero. The mood is then reset to Idle.
		/// </summary>
		public virtual void  doForget()
		{
            lock (this)
            {
                if (_learningMood == mood.Good)
                {
                    if (GoodMessageCount > 0)
                    {
                        _messageCount.GoodMINUS();
                    }
                }
                else
                {
                    if (BadMessagesCount > 0)
                    {
                        _messageCount.BadMINUS();
                    }
                }
                _learningMood = mood.Idle;
            }
		}
		
		/// <summary>
		/// Counts one learned message: Good raises the good total, and every other mood, Idle
		/// included, raises the bad total. The mood then returns to Idle.
		/// </summary>
		public virtual void  learned()
		{
            lock (this)
            {
                if (_learningMood == mood.Good)
                {
                    _messageCount.GoodPLUS();
                }
                else
                {
                    _messageCount.BadPLUS();
                }

                _learningMood = mood.Idle;
            }
		}
		
		public override String ToString()
		{	
			return "good=" + GoodMessageCount + " bad=" + BadMessagesCount + " tokens " + TokenCount;
		}


		protected internal double calculateProbability(TokenCount rec, int BIAS, double precision, double earlyProbability) {
			return calculateProbabilityRobinson(rec,BIAS,precision,earlyProbability);
		}

		/// <summary>
		/// Cached precision and rounding state for roundToDatabasePrecision, recomputed when the
		/// message count has grown by more than 100.
		/// </summary>
		private double dbPrecicion = double.NaN;
		private int lastCount = 0;
		private int rountAt = 100;
		private int digits = 2;

		/// <summary>
		/// Clamps a probability into [1 - precision, precision] and rounds it to 'digits'
		/// significant digits. With 250 messages, digits becomes (int)(log10(250) + 1) = 3; it
		/// starts at 2 and only changes once the count exceeds 100. The precision is never below
		/// 0.9, so 0.9999 with precision 0.99, for example, becomes 0.99.
		/// </summary>
		public double roundToDatabasePrecision(double value)
		{
			int diff = this.Count-lastCount;
			// Recomputed only on first use or when more than 100 messages have been added since
			// lastCount was taken.
			if (dbPrecicion.Equals(Double.NaN) || diff>100)
			{
				this.lastCount = this.Count;
				if (lastCount > 100)
				{
					this.digits = (int)(Math.Log10(this.Count)+1);
					this.rountAt = (int)Math.Pow(10,digits);
				}
				
				// we cant stay below 0.9 for this. 
				// and should go higher for mails that exceed 100 or 1000+ tokens
				this.dbPrecicion = Math.Round(Math.Max(_veltavo.org.util.MathEx.CalculatePrecisionOf(this.Count), 0.9),digits);
			}

			double f_result = Math.Max(1-dbPrecicion, Math.Min(dbPrecicion,value));
			f_result=_veltavo.org.util.MathEx.RoundSignificantDigits(f_result, digits);
			
			return f_result;
		}
		
		/// <summary> 
		/// Uses the Graham probability once there is enough evidence,
		/// otherwise blends it with the early probability.
		/// </summary>
		protected internal double calculateProbabilityRobinson(TokenCount rec, int BIAS, double precision, double earlyProbability)
		{
			// Weight of earlyProbability in the blend below, set against one unit of weight per
			// observation of the token.
			double hapaxProbability = 0.1;
			int totalGoodMail = _messageCount.Good;
			int totalBadMail = _messageCount.Bad;
			double sum = rec.Count;
			
			double typicalProbability = calculateGrahamProbability(rec,BIAS,precision,earlyProbability);
			
			// With more than 5 observations that include both good and bad, the Graham value is
			// used unchanged.
			if (sum > 5 && rec.Bad > 0 && rec.Good > 0)
			{	// will calc typicalprobability
			}
			else
			{
				// Blends toward earlyProbability when evidence is thin. Example: sum 2,
				// earlyProbability 0.4 and Graham 0.9 give (0.1*0.4 + 2*0.9) / 2.1 = 0.876, which
				// is then clamped to [1 - precision, precision].
				double f_Robinson_Reasoned = (hapaxProbability*earlyProbability+sum*typicalProbability) / (hapaxProbability+sum);
				typicalProbability=
					Math.Max(1-precision, Math.Min(precision,f_Robinson_Reasoned));

			}
			
			return typicalProbability;
		}   // calculateProbabilityRobinson()
		
		/// <summary> calculations of the spam det. function by Paul Graham.
		/// </summary>
		protected internal double calculateGrahamProbability(TokenCount rec, int BIAS, double precision, double earlyProbability)
		{
			double spamWordGravity = 0;
			double howOftenIsItGood = 0.0;
			double howOftenIsItBad = 0.0;
			
			int totalBadMail = _messageCount.Bad;
			int totalGoodMail = _messageCount.Good;
			
			int BIAS_GOOD = 1;
			int BIAS_BAD = 1;
			
			// A BIAS above 1 weights good counts by BIAS; below 1, bad counts are weighted by
			// -BIAS; exactly 1 leaves both weights at 1.
			if (BIAS > 1)
			{
				BIAS_GOOD = BIAS;
			}
			else if (BIAS < 1)
			{
				BIAS_BAD = BIAS * - 1;
			}
			
			howOftenIsItGood = BIAS_GOOD * ((double) (rec.Good));
			howOftenIsItBad = BIAS_BAD * ((double) (rec.Bad));
			
			// if there is never anything caculated, it means, we have no valuable information about this word,
			// thus we cant expect evidence about this words probabiliy.
			if (howOftenIsItGood + howOftenIsItBad == 0)
			{
				return earlyProbability;
			}
			
			// Each side is the token's weighted count relative to that side's message total,
			// capped at 1; an empty total yields spamWordGravity, which is 0. Example: bad 6 of 50
			// gives 0.12 and good 2 of 100 gives 0.02, so the result is 0.12 / 0.14 = 0.857 before
			// clamping.
			double isItBad = Math.Min(1, divid(spamWordGravity, howOftenIsItBad, totalBadMail));
			double isItGood = Math.Min(1, divid(spamWordGravity, howOftenIsItGood, totalGoodMail));
			
			// the sum normalizes the result
			double normalizeSpamAndNormal = isItBad + isItGood;
			
			double f_prob = Math.Max(1-precision, Math.Min(precision,(isItBad / normalizeSpamAndNormal)));
			
			return f_prob;
		}		
		
		/// <summary> avoids divisions by zero by returning the given fallback value.
		/// </summary>
		private double divid(double byDivisionErro, double a, double b)
		{
			if (b == 0)
				return byDivisionErro;
			
			return (a / b);
		}
		
        /// <summary>
        /// Leaves the token untouched when no record exists. Otherwise it computes the probability
        /// from the token's own PRECISION, BIAS and HapaxProbability, rounds it, and stores it
        /// together with the record as the token's Calculation.
        /// </summary>
        protected internal renraVia.org.JMController.classifying.classifyer calculateClassifyerPropability(TokenCount rec, renraVia.org.JMController.classifying.classifyer token)
        {
            if (rec == null)
            {
                return token;
            }
            double precision = token.PRECISION;
            double probability = calculateProbability(rec, token.BIAS, precision, token.HapaxProbability);
            // normalizing the result (its userless to have tokens which count 1.5E-23)
            probability = roundToDatabasePrecision(probability);

            token.Calculation = new ClassifyerProbability(probability,rec);
            return token;
        }

		
		public abstract ClassifyerMatrix query(ClassifyerMatrix theTokens, bool calculateAll);




		public abstract void learnBatch(ClassifyerMatrix theTokens, int numAppearence);
		public abstract void forgetBatch(ClassifyerMatrix theTokens, int numAppearence);

		/// <summary>
		/// Returns the text before the last slash or backslash, so C:\data\x.jcdb gives C:\data.
		/// Index 0 is not examined, so an input with no separator after its first character is
		/// returned unchanged.
		/// </summary>
		protected System.String getPathOnly(String aFullPath)
		{
			String path = aFullPath;
			int lastDelimeter = - 1;
			for (int i = path.Length - 1; i > 0; i--)
			{
				if (path[i] == '\\' || path[i] == '/')
				{
					lastDelimeter = i;
					break;
				}
			}
			
			if (lastDelimeter < 1)
				return aFullPath;
			
			return aFullPath.Substring(0, lastDelimeter);
		}
		
		/// <summary>
		/// Both dialogs default to the .jcdb extension and filter.
		/// </summary>
		private void  InitializeComponent()
		{
			this.SuspendLayout();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "*.jcdb";
			this.saveFileDialog1.Filter = "\"RenraVia Database\"|*.jcdb";
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.DefaultExt = "*.jcdb";
			this.openFileDialog1.Filter = "\"RenraVia Database\"|*.jcdb";
			this.ResumeLayout();
		}
    }
}
