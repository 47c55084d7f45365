/*
 * Turns a Message into a ClassifyerMatrix of tokens for classification. parseMessage tokenizes the
 * body through parsePart, then each header by name, then the links in the body. Finally it hands
 * the message and the matrix to the feature scanner. The TokenizerType decides whether double
 * tokens, upper-cased degenerated variants and spam-feature tokens are produced. One
 * featureEarlyPropabState instance is shared: the constructor creates it and gives it to the
 * feature manager, init builds the parsers and token analyser with it, and applyNewState updates
 * that same instance instead of replacing it.
 */
using System;
using System.Collections;
using _veltavo.org.database.model;
using _veltavo.org.messaging;
using _veltavo.org.util;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.analysing
{
	/// <summary>
	/// Summary for messageAnalyzer.
	/// </summary>
	public class messageAnalyzer
	{
        public static string ENGINE_VERSION = "3.3.3";
		private features.featureManager theSpamFeatureScanner;
		private grahamParser  thegrahamParser;
		private HRefParser theHREFParser;
		private AdressParser theAdressParser;
		private BodyTokenFeatureAnalyser _tokenAnalyser;
        /// <summary>
        /// Defaults to false, in which case headers other than the ones named in parseMessage are
        /// not tokenized.
        /// </summary>
        private bool _AnalyzeAllHeaders;

        /// <summary>
        /// The constructor replaces this before init runs, so no parser is ever built with this 1.0
        /// state.
        /// </summary>
        private featureEarlyPropabState _state = featureEarlyPropabState.createStateFor(1.0d);

        public messageAnalyzer(features.featureManager features,double DBprobability)
        {
            _state = featureEarlyPropabState.createStateFor(DBprobability);
            theSpamFeatureScanner = features;
            theSpamFeatureScanner.setState(_state);
			// init must come after _state is assigned, because each parser and the token analyser
			// is constructed with the current state.
			init();            
        }

        /// <summary>
        /// Is called to apply a new State for this Feature Analyzer. This maybe happen 
        /// after manual training. The manual trained Feature DB get invalid, so we need to recalculate them.
        /// </summary>
        /// <param name="DBprobability"></param>
        public void applyNewState(double DBprobability)
        {
            Logger.log("messageAnayzer : applyNewState "+DBprobability);
            // The new values are passed into the existing state object, so the instance that the
            // parsers and feature manager already hold stays the same.
            _state.applyNewState( featureEarlyPropabState.createStateFor(DBprobability) );            
        }

        public featureEarlyPropabState EarlyPropabilityState
        {
            get{ return _state;}
        }

        	private void init()
			{
				thegrahamParser = new grahamParser(_state);
				theHREFParser = new HRefParser(_state);
				theAdressParser = new AdressParser();
				_tokenAnalyser = new BodyTokenFeatureAnalyser(_state);
				Logger.log("loaded messageAnalyzer "+ENGINE_VERSION);
			}

			/// <summary>
			/// parse one part of a message ( used for parsing sub contends )
			/// </summary>		
			public void parsePart(ClassifyerMatrix matrix,string body,messagePart part,TokenizerType analyzerSettings)
			{	
				bool tokenFeatures = analyzerSettings.IsType(TokenizerTokeType.SpamFeature);
				bool doubleToken = (analyzerSettings.Level == renraVia.org.JMController.classifying.TokenLevel.DoubleToken);
                bool supportDegenerated = analyzerSettings.IsType(TokenizerTokeType.DegeneratedToken);

				// The false argument keeps the parser from building double tokens itself; for body
				// text they are built below from the parsed list.
				IList parsedTokens =  thegrahamParser.parse(body,part,false,supportDegenerated);

				matrix.AddRange(parsedTokens);									
				// create the double tokens if wanted					
				if(doubleToken && parsedTokens.Count > 1)
				{
					// Each single-level word token is paired with the previous one. Other tokens
					// are skipped without resetting lastTokenName, so a pair can span them.
					// Example: words "buy", "cheap", "now" give "buy cheap" and "cheap now".
					string lastTokenName = null;	    
					foreach(classifyer cf in parsedTokens)
					{
						if(cf.Level == renraVia.org.JMController.classifying.TokenLevel.SingleToken 
							&& cf.Type == TokenType.Word)
						{
							if(lastTokenName != null)
							{
								System.Text.StringBuilder dblToken = new System.Text.StringBuilder(lastTokenName,128);
								dblToken.Append(" ");
								dblToken.Append(cf.Name);
								string dtS = dblToken.ToString();
								// Double tokens are tagged as BODY whatever part was passed in.
								matrix.Add(new renraVia.org.JMController.classifying.doubleToken(dtS,messagePart.BODY));

                                if (supportDegenerated)
                                {
                                    string upDTS = dtS.ToUpper();
                                    // The upper-case variant is added only when it differs: "buy
                                    // cheap" also gives "BUY CHEAP", while "BUY NOW" adds nothing
                                    // more.
                                    if (!upDTS.Equals(dtS))
                                    {
                                        matrix.Add(new renraVia.org.JMController.classifying.degeneratedToken(renraVia.org.JMController.classifying.TokenLevel.DoubleToken, upDTS, messagePart.BODY));
                                    }
                                }
							}
							lastTokenName = cf.Name;
						}
					}
				}

				if(tokenFeatures) 
				{
					// The token analyser receives only the parser's tokens, not the double tokens
					// built above.
					matrix.AddRange(_tokenAnalyser.analyse(parsedTokens,part));
				}
				
			}

        /// <summary>
        /// Returns null when aMessage is null. HREFS is handed to the link parser together with the
        /// body.
        /// </summary>
        public ClassifyerMatrix parseMessage(Message aMessage,TokenizerType analyzerSettings,ArrayList HREFS)
			{	
				 bool tokenFeatures = analyzerSettings.IsType(TokenizerTokeType.SpamFeature);
		         bool doubleToken = (analyzerSettings.Level == TokenLevel.DoubleToken);
                 bool supportDegenerated = analyzerSettings.IsType(TokenizerTokeType.DegeneratedToken);					
					
		             if(aMessage != null)
		             {	
							 ClassifyerMatrix mat = new ClassifyerMatrix(); 

							 parsePart(mat,aMessage.Body,messagePart.BODY,analyzerSettings);

							if(aMessage.getHeaders() != null )
							{  
								foreach(string key in aMessage.getHeaders())
								{  
									// Header names are compared upper-cased, so "Subject" and
									// "SUBJECT" take the same branch.
									string upperKey = key.ToUpper();

									// Date headers are never tokenized.
									if("DATE".Equals(upperKey) == false)
									{
										string keyValue = aMessage[key];
											
										if("RECEIVED".Equals(upperKey))
										{
											// Received and Subject values are parsed with the
											// double-token setting passed straight to the parser,
											// unlike body text.
											mat.AddRange(thegrahamParser.parse(keyValue,messagePart.RECEIVED,doubleToken,supportDegenerated));
										}
										else if("SUBJECT".Equals(upperKey))
										{
											mat.AddRange(thegrahamParser.parse(keyValue,messagePart.SUBJECT,doubleToken,supportDegenerated));
										}
										else if(	"TO".Equals(upperKey)
											||"FROM".Equals(upperKey) 
											||"RETURN-PATH".Equals(upperKey)
											||"CC".Equals(upperKey)
											||"BCC".Equals(upperKey)  ) 
										{	
											// this is a field that contains address infos
											mat.AddRange(theAdressParser.parse(keyValue,messagePart.get(key)));										  
										}
                                        else
                                        {
                                            if (_AnalyzeAllHeaders == true)
                                            {
                                                mat.AddRange(thegrahamParser.parse(keyValue, messagePart.get(key), doubleToken, supportDegenerated));
                                            }
                                        }

									}
								}
							}

								
							// Links are read from the plain Body only.
							mat.AddRange( theHREFParser.parse(aMessage.Body,tokenFeatures,HREFS ) );								

							if(theSpamFeatureScanner != null)
							{
                                // The feature scan runs only when a feature manager was given and
                                // spam features are enabled. It receives the matrix after all
                                // other tokens are in it.
                                if (tokenFeatures)
                                {
                                    theSpamFeatureScanner.scan(aMessage, mat);
                                }
							}
							return mat;																																							
		            }

                    return null;
        }					
	}
}
