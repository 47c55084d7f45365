using System;
using _veltavo.org.messaging;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.compute;
using renraVia.org.JMController.database;
using renraVia.org.JMController.features;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController
{
	/// <summary>
	/// The JunkMessage Controller.
	/// 
	/// It is used for classifying messages. They can be evaluated (tested for likeness) or 
	/// commited into the database. The integrated obeject will then result in beeing named
	/// "learning" (although tehre is more dialogue: trainingMethod, unlearnATrainedMessage)
	/// </summary>
	public class JunkMessagesController
	{
		public static Version VERSION = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
		internal JCConnection _connection = null;
		private featureManager _features;
		private analysing.messageAnalyzer _messageAnalyzer = null;
		private BlockListManager _blockList = null;

		public TokenizerType AnalyzerSettings
		{
			get
			{
				return _analyzerSettings;
			}

			set
			{
				_analyzerSettings = value;
			}

		}

		private TokenizerType _analyzerSettings = new TokenizerType();

		private TokenComputer _computer = null;


		/// <summary> Create a Junk Message Controller instance </summary>
		/// <param name="connection"> the database connection to use. </param>
		public JunkMessagesController(JCConnection connection, string algorythm)
		{
			this._connection = connection;
			connection.OnConnectionStateChanged += new DoConnectionStateChanged(this.connection_OnConnectionStateChanged);
			_features = new featureManager();
			this._messageAnalyzer = new messageAnalyzer(_features, this.AIStatus);
			// The feature-summary flag is read from the analyzer created just above, so that must
			// happen before this call.
			this.UseAlgorythm(algorythm);
		}


		private void connection_OnConnectionStateChanged(JCConnectionState state)
		{
			if (state == JCConnectionState.OK)
			{
				updateFeatureState();
			}
		}

		public void UseAlgorythm(string algorithm)
		{
			// Keeps the current feature-summary choice when switching algorithms; true is used
			// only when no analyzer exists yet.
			bool useFeatureSum = true;
			if (this._messageAnalyzer != null)
			{
				useFeatureSum = this._messageAnalyzer.EarlyPropabilityState.UseFeatureSummary;
			}

			if (GrahamComputer.NAME.Equals(algorithm))
			{
				_computer = new GrahamComputer(useFeatureSum);
			}
			else if (RobinsonComputer.NAME.Equals(algorithm))
			{
				_computer = new RobinsonComputer(useFeatureSum);
			}
			else if (GrahamRobinsonComputer.NAME.Equals(algorithm))
			{
				_computer = new GrahamRobinsonComputer(useFeatureSum);
			}
			else
			{
				_computer = new RobinsonComputer(useFeatureSum);
				_veltavo.org.util.Logger.log("JunkMessagesController - Algorithm [" + algorithm + "] is unknown!");
			}
			_veltavo.org.util.Logger.log("JunkMessagesController - Algorithm [" + algorithm + "] in use");
		}

		public string AlgorithmName
		{
			get
			{
				return _computer.ALGORITHM_NAME;
			}
		}


		/// <summary>
		/// Called when the connection opens and after every 501 learned or forgotten messages, so
		/// the feature state follows the growing training counts.
		/// </summary>
		private void updateFeatureState()
		{
			if (this._messageAnalyzer == null)
			{
				this._messageAnalyzer = new messageAnalyzer(_features, this.AIStatus);
			}
			else
			{
				this._messageAnalyzer.applyNewState(this.AIStatus);
			}
			// The computer must follow the analyzer's new feature-summary choice or it would score
			// with the old one.
			_computer.UpdateFeatureUse(_messageAnalyzer.EarlyPropabilityState.UseFeatureSummary);
		}

		public string FeatuteState
		{
			get
			{
				if (_messageAnalyzer == null)
				{
					return "";
				}
				return _messageAnalyzer.EarlyPropabilityState.Name;
			}
		}



		public double AIStatus
		{
			get
			{
				// Each count is mapped to a confidence step first, so the status grows with
				// training. With the connection closed the counts are -2, which maps to .001.
				double gState = calcState(this.GoodMessagesCount);
				double bState = calcState(this.JunkMessagesCount);
				return calcState(gState, bState);
			}
		}


		/// <summary>
		/// Combines the good and junk confidence values with the Bayesian calculator, which decides
		/// how the two steps merge.
		/// </summary>
		private double calcState(double gMessages, double jMessages)
		{
			BayesianCalculator bc = new BayesianCalculator();
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			al.Add(gMessages);
			al.Add(jMessages);
			return bc.compute(al);

		}

		/// <summary>
		/// Returns a step value for a trained-message count, e.g. 800 messages gives .7 and 10 or
		/// fewer gives .001. Only strictly larger counts reach a step, so 3000 itself gives .98.
		/// </summary>
		private double calcState(int numberOfMessages)
		{
			if (numberOfMessages > 3000)
			{
				return .999;
			}
			if (numberOfMessages > 2500)
			{
				return .98;
			}
			if (numberOfMessages > 2000)
			{
				return .95;
			}
			if (numberOfMessages > 1500)
			{
				return .9;
			}
			if (numberOfMessages > 1000)
			{
				return .8;
			}
			if (numberOfMessages > 750)
			{
				return .7;
			}
			if (numberOfMessages > 500)
			{
				return .5;
			}
			if (numberOfMessages > 300)
			{
				return .3;
			}
			if (numberOfMessages > 100)
			{
				return .2;
			}
			if (numberOfMessages > 50)
			{
				return .1;
			}
			if (numberOfMessages > 10)
			{
				return .01;
			}
			return .001;
		}

		/// <summary> Tells whether the connection is open. </summary>
		public bool IsOpen
		{
			get
			{
				return this._connection.isOpen;
			}
		}

		/// <summary> Tells how many tokens the database has counted </summary>
		public int TokenCount
		{
			get
			{
				if (!_connection.isOpen)
				{
					// -2 marks a closed connection; the other count properties use the same value.
					return -2;
				}
				return this._connection.Database.TokenCount;
			}
		}

		/// <summary> Tell how many single tokens the database has counted </summary>
		public int SingleTokens
		{
			get
			{
				if (!_connection.isOpen)
				{
					return -2;
				}
				return this._connection.Database.SingleTokens;
			}
		}

		/// <summary> Tell how many double tokens the database has counted </summary>
		public int DoubleTokens
		{
			get
			{
				if (!_connection.isOpen)
				{
					return -2;
				}
				return this._connection.Database.DoubleTokens;
			}
		}

		/// <summary> Get the number of messages trained as 'good message' </summary>
		public int GoodMessagesCount
		{
			get
			{
				if (!_connection.isOpen)
				{
					return -2;
				}
				return this._connection.Database.GoodMessageCount;
			}
		}

		/// <summary> Get the number of messages trained as 'junk message' </summary>
		public int JunkMessagesCount
		{
			get
			{
				if (!_connection.isOpen)
				{
					return -2;
				}
				return this._connection.Database.BadMessagesCount;
			}
		}

		/// <summary> Get the number of loaded features </summary>
		public int FeaturesCount
		{
			get
			{
				return _features.Features.Count;
			}
		}

		/// <summary> Gets the database's dispalyname </summary>
		/// <returns> the name of the database </returns>
		public string DatabaseDispalName
		{
			get
			{
				if (!IsOpen)
				{
					return "<<None>>";
				}
				return this._connection.Database.DatabaseDispalName;
			}
		}

		/// <summary> Gets the database instance </summary>
		/// <returns> the name of the database at the backend </returns>
		public string DatabaseInstance
		{
			get
			{
				if (!IsOpen)
				{
					return "<<None>>";
				}
				return this._connection.Database.DatabaseInstance;
			}
		}


		/// <summary> Sets the blockList instance </summary>
		/// <param name="manager"> the BlockListManager instance </param>
		public void setBlockList(BlockListManager manager)
		{
			_blockList = manager;
		}

		public bool UseFeatures
		{
			get
			{
				return this._analyzerSettings.IsType(TokenizerTokeType.SpamFeature);
			}

			set
			{
				this._analyzerSettings.SetType(TokenizerTokeType.SpamFeature, value);
			}

		}


		public bool UseDoubleTokens
		{
			get
			{
				return (this._analyzerSettings.Level == TokenLevel.DoubleToken);
			}
			set
			{
				if (value == true)
				{
					this._analyzerSettings.Level = TokenLevel.DoubleToken;
				}
				else
				{
					this._analyzerSettings.Level = TokenLevel.SingleToken;
				}
			}
		}

		public bool UseTokenDegenerator
		{
			get
			{
				return this._analyzerSettings.IsType(TokenizerTokeType.DegeneratedToken);
			}
			set
			{
				this._analyzerSettings.SetType(TokenizerTokeType.DegeneratedToken, value);
			}
		}

		public bool UseBNR
		{
			get
			{
				return this._analyzerSettings.IsType(TokenizerTokeType.BNR);
			}
			set
			{
				this._analyzerSettings.SetType(TokenizerTokeType.BNR, value);
			}
		}


		/// <summary> Gets Classifyers for all feature conditions </summary>
		/// <returns> a list of classifyers. </returns>
		public classifying.ClassifyerMatrix getAllFeatureClassifyers()
		{
			return _connection.Database.query(_features.getAllClassifyedFeatures(), true);
		}


		/// <summary> Read in a feature file
		/// 
		/// 	 The JMController will try to lookup the file content and read the features found into memory.
		/// 	 The file needs to match the .knd file format; version 0.1
		/// 
		/// 	 The JMController will disable feature use if there are no features found!
		/// 
		/// </summary>
		/// <param name="featuresDBpath"> the file name and path (relative to binary dir / root dir) </param>
		/// <returns> the number of features found </returns>
		public int loadFeatures(string featuresDBpath)
		{

			// -1 means the file does not exist and -2 means reading it failed; otherwise the count
			// read from the file is returned.
			if (!System.IO.File.Exists(featuresDBpath))
			{
				return -1;
			}
			try
			{
				// Feature use is switched on before reading, and it stays on even if the read
				// throws.
				this.UseFeatures = true;
				return _features.readFile(featuresDBpath);
			}
			catch (System.Exception e)
			{
                _veltavo.org.util.Logger.log("loadFeatures : " + featuresDBpath, e);
			}
			return -2;
		}


		public ClassifiedMessage classifyMessage(Message aMessage, ClassifyMethod method)
		{
			ClassifiedMessage message = null;
			ClassifyerMatrix resultVector = null;
			TokenizerType newSettings;
			switch (method)
			{
				// Parses with BNR turned off on a copy, so the shared settings are left unchanged.
				case ClassifyMethod.PARSEONLY:
					newSettings = this._analyzerSettings.Copy();
					newSettings[TokenizerTokeType.BNR] = false;
					resultVector = this._messageAnalyzer.parseMessage(aMessage, newSettings, null);
					message = new ClassifiedMessage(aMessage, new analyseResult(resultVector), newSettings);
					break;
				case ClassifyMethod.BNR:
					resultVector = this._messageAnalyzer.parseMessage(aMessage, this._analyzerSettings, null);
					resultVector = this.computeBNR(resultVector, false);
					message = new ClassifiedMessage(aMessage, new analyseResult(resultVector), this._analyzerSettings);
					break;
				case ClassifyMethod.FULL:

					resultVector = this._messageAnalyzer.parseMessage(aMessage, this._analyzerSettings, null);
					// Token probabilities are loaded from the database before BNR and scoring,
					// which both read them.
					_connection.Database.query(resultVector, false);
					if (this._analyzerSettings.IsType(TokenizerTokeType.BNR))
					{
						this.computeBNR(resultVector, true);
					}
					message = new ClassifiedMessage(aMessage, this._computer.compute(resultVector), this._analyzerSettings);
					// Block lists and thresholds are applied only after the probability has been
					// computed.
					this.finalClassify(message);
					break;
			}
			return message;
		}

		/// <summary> Used to reclassify a message, after contact rely has chnaged! </summary>
		/// <param name="aNonClassifiedMessage"> The message to be reclassified </param>
		public void ReClassifyBlockLists(ClassifiedMessage aNonClassifiedMessage)
		{
			this.finalClassify(aNonClassifiedMessage);
		}

		/// <summary>
		/// White list wins over black list, and both win over the probability. The thresholds are
		/// tested in order: junk, good, possible junk, possible good, and then uncertain.
		/// </summary>
		private void finalClassify(ClassifiedMessage aNonClassifiedMessage)
		{
			lock (this)
			{
				Message amessage = aNonClassifiedMessage.Message;

				if (this._blockList != null)
				{
					if (this._blockList.White.isEnlisted(amessage))
					{
						aNonClassifiedMessage.IsInBlockList = BlockListType.whiteList;
						aNonClassifiedMessage.Class = MessageClass.Good;
						return;
					}
					if (this._blockList.Black.isEnlisted(amessage))
					{
						aNonClassifiedMessage.IsInBlockList = BlockListType.blackList;
						aNonClassifiedMessage.Class = MessageClass.Junk;
						return;
					}
				}

				double probality = aNonClassifiedMessage.Propability;
				if (this._computer.IsJunk(probality))
				{
					aNonClassifiedMessage.IsInBlockList = BlockListType.none;
					aNonClassifiedMessage.Class = MessageClass.Junk;
				}
				else if (this._computer.IsGood(probality))
				{
					aNonClassifiedMessage.IsInBlockList = BlockListType.none;
					aNonClassifiedMessage.Class = MessageClass.Good;
				}
				else if (this._computer.IsPossibleJunk(probality))
				{
					aNonClassifiedMessage.IsInBlockList = BlockListType.none;
					aNonClassifiedMessage.Class = MessageClass.PossibleJunk;
				}
				else if (this._computer.IsPossibleGood(probality))
				{
					aNonClassifiedMessage.IsInBlockList = BlockListType.none;
					aNonClassifiedMessage.Class = MessageClass.PossibleGood;
				}
				else
				{
					aNonClassifiedMessage.IsInBlockList = BlockListType.none;
					aNonClassifiedMessage.Class = MessageClass.Uncertain;
				}
			}
		}

		

		/// <summary>
		/// Builds BNR tokens from runs of body tokens, one pass per token level. Level 1 goes into
		/// slot 0 and level 2 into slot 1, so Level must be 1 or 2.
		/// </summary>
		private ClassifyerMatrix computeBNR(ClassifyerMatrix classifyers, bool applyFilter)
		{
			ClassifyerMatrix result = new ClassifyerMatrix();
			int count = 3;

			_connection.Database.query(classifyers, false);

			ClassifyerMatrix[] allClassifyers = new ClassifyerMatrix[2];
			allClassifyers[0] = new ClassifyerMatrix();
			allClassifyers[1] = new ClassifyerMatrix();

			foreach (classifyer acl in classifyers.GetListOrderedClassifyers())
			{
				if (TokenType.Word.Equals(acl.Type))
				{
					if (acl.Part.Equals(messagePart.BODY))
					{
						allClassifyers[(int)acl.Level -1].Add(acl);
					}
				}
			}

			for (int n = 1; n < 3; n++)
			{
				System.Collections.Queue qu = new System.Collections.Queue(count + 1);
				System.Collections.IList allTokens = allClassifyers[n - 1].GetListOrderedClassifyers();
				// The last count tokens of each list start no window, so a list of count tokens or
				// fewer gives no BNR tokens.
				for (int i = 0; i < allTokens.Count - count; i++)
				{ 
					classifyer actoken = (classifyer)allTokens[i];
					System.Text.StringBuilder tokenValue = new System.Text.StringBuilder("");
					// Each token starts a new pattern, and every open pattern in the queue gets
					// this token's probability band appended. After count tokens the oldest
					// pattern is complete and is dequeued.
					qu.Enqueue(tokenValue);
					if (qu.Count > count)
					{
						System.Text.StringBuilder value = (System.Text.StringBuilder)qu.Dequeue();
						BNRToken bnrToken = new BNRToken((TokenLevel)n, value.ToString(), messagePart.BODY);
						classifyers.Add(bnrToken);
						result.Add(bnrToken);
						try
						{
							// The finished pattern began count tokens back, so that token is
							// linked to it.
							classifyer startToken =  (classifyer) allTokens[i-count];
							startToken.BNR = bnrToken;
						}
						catch (System.Exception e)
						{
							Console.WriteLine(e);
						}
					}
					// Rounds the probability down to a 5-step band, e.g. 0.47 becomes 45 and 0.03
					// becomes "00" after padding, so every band takes two digits. A probability of
					// 1.0 gives 100, which takes three.
					int probValue = (int)(System.Math.Floor(actoken.Probability * 20) * 5);
					foreach (System.Text.StringBuilder asb in qu)
					{
						if (probValue < 10)
						{
							asb.Append("0");
						}
						asb.Append(probValue);
					}
				}
			}

			if (applyFilter)
			{
				// The new BNR tokens get their stored probabilities before filtering.
				_connection.Database.query(result, false);
				double maxDist = .25;
				double accuracy = .33;
				for (int n = 1; n < 3; n++)
				{
					System.Collections.IList allTokens = allClassifyers[n - 1].GetListOrderedClassifyers();
					for (int count2 = allTokens.Count, i = 0; i < count2 - count; i++)
					{
						classifyer actoken = (classifyer)allTokens[i];
						BNRToken bnrToken = actoken.BNR;
						// A pattern is used only if it was seen in more than 4 messages and its
						// probability lies more than .25 from 0.5. Tokens in its window that
						// differ from it by more than .33 are then marked as dubbed.
						if (bnrToken != null && actoken.BNR.AppearesInMessages > 4)
						{
							if ((System.Math.Abs(0.5 - bnrToken.Probability) > maxDist))
							{
								for (int j2 = 0; j2 < count; j2++)
								{
									classifyer synToken = (classifyer)allTokens[i + j2];
									if (System.Math.Abs(bnrToken.Probability - synToken.Probability) > accuracy)
									{
										synToken.BNRDubbed = true;
									}
								}
							}
						}
					}
				}
			}

			return result;

		}





		/// <summary> Find out if a message is allready trained with this database </summary>
		/// <param name="aMessage"> the message to look for </param>
		/// <returns> the mood, the message is trained at. </returns>
		public mood IsMessageTrained(Message aMessage)
		{
			return _connection.Database.IsMessageKnown(aMessage);
		}


		/// <summary> Commits the current learning values to the database </summary>
		public void Commit()
		{
			this._connection.Database.Commit();
		}




		/// <summary> Learnes a message as good message and removes it from junk. </summary>
		/// <param name="aMessage"> the message to learn as 'good' </param>
		public void learnGood(ClassifiedMessage aMessage)
		{
			// A message already trained as Good is left alone; a Bad one is forgotten first and
			// then learned as Good.
			mood messageTrainedAs = _connection.Database.IsMessageKnown(aMessage.Message);
			if (mood.Idle == messageTrainedAs || mood.Unknown == messageTrainedAs)
			{
				this.learn(aMessage, mood.Good, false);
			}
			else if (mood.Bad == messageTrainedAs)
			{
				this.learn(aMessage, mood.Bad, true);
				this.learn(aMessage, mood.Good, false);
			}
		}

		/// <summary> Learnes a message as junk message and removes it from good messages. </summary>
		/// <param name="aMessage"> the message to learn as 'junk' </param>
		public void learnJunk(ClassifiedMessage aMessage)
		{
			// The mirror case: a message known as Good is forgotten, then learned as Bad, and a
			// message already trained as Bad is left alone.
			mood messageTrainedAs = _connection.Database.IsMessageKnown(aMessage.Message);
			if (mood.Idle == messageTrainedAs || mood.Unknown == messageTrainedAs)
			{
				this.learn(aMessage, mood.Bad, false);
			}
			else if (mood.Good == messageTrainedAs)
			{
				this.learn(aMessage, mood.Good, true);
				this.learn(aMessage, mood.Bad, false);
			}
		}


		public void learnBNR(ClassifiedMessage aMessage, mood amood)
		{
			analyseResult rslt = aMessage.Result;

			// The mood is reset to Idle afterwards. No hash is registered and the learning is not
			// finalised, unlike learn.
			_connection.Database.startLearning(amood);
			_connection.Database.learnBatch(rslt.AllTokens, 1);
			_connection.Database.startLearning(mood.Idle);

		}

		private void learn(ClassifiedMessage aMessage, mood amood, bool forgetting)
		{
			lock (this)
			{
				analyseResult rslt = aMessage.Result;

				// The mood has to be set before the batch so that counts go to the right side.
				// Forgetting uses the mood the message was trained with.
				_connection.Database.startLearning(amood);
				if (forgetting)
				{
					_connection.Database.forgetBatch(rslt.AllTokens, 1);
					_connection.Database.doForget();
					_connection.Database.UnRegisterMessageHash(aMessage.Message.GetStrongHashCode());
				}
				else
				{
					_connection.Database.learnBatch(rslt.AllTokens, 1);
					_connection.Database.learned();
					_connection.Database.RegisterMessageHash(aMessage.Message.GetStrongHashCode(), amood, aMessage.TokenizerType);
				}

				_messagesHandled++;
				// The feature state is refreshed after every 501 handled messages rather than on
				// each one.
				if (_messagesHandled > 500)
				{
					_messagesHandled = 0;
					this.updateFeatureState();
				}
			}
		}


		private int _messagesHandled = 0;


	}
}
