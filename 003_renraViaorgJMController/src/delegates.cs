using System;
using System.Collections;



namespace renraVia.org.JMController
{
	#region renraVia.org.JMController.database Delegates
	namespace database
	{ 
		
		/// <summary>
		/// Enumeration der möglichen Verbindungszustände.
		/// </summary>
		/// bei "Houston, we've got a Problem!" Nutzer mit entsprechender Meldung
		/// informieren. Der Rest ist selbsterklärend
		public enum JCConnectionState
		{
			/// <summary>
			/// Only OK means the database can be used; the others are passed to
			/// DoConnectionStateChanged listeners so the user can be told.
			/// </summary>
			OK,
			NotExists,
			Outdated,
			CanNotConnect,
			Closeing,
			Closed
		}
		/// <summary>
		/// Delegate for signaling changes in the connection to the JC core database.
		/// </summary>
		public delegate void DoConnectionStateChanged(JCConnectionState state);

        /// <summary>
        /// Enumeration der möglichen Stimmungslagen.
        /// </summary>
        public enum mood 
        {
            ///wir haben keinen blassen schimmer, wie die stimmung ist
            Unknown,
            ///es geht voran
            Good,
            ///mist. Wir schafüen es nur durch harte arbeit
            Bad,
            ///es gibt nichts zu tun
            Idle,
            GOOD = Good, Normal = Good, JUNK = Bad, Junk = Bad
        }

        /// <summary>
        /// beim Tockenisieren wird ein token in der DB gespeichert
        /// </summary>
		public delegate void OnTokenDispatched(IList tokens,string data,string partName,int NumOfAppear);
	
	}

	#endregion

	#region delegates declaration in namespace renraVia.org.JMController.analysing
	namespace analysing
	{
		/// <summary>
		/// Enumeration der möglichen Tokengattungen (Tokeltypen).
		/// </summary>
		public enum TokenizerTokeType
		{
			/// <summary>
			/// The numbers of these members are reused by classifying.TokenType, so reordering or
			/// inserting here changes stored token types.
			/// </summary>
			Word,
			SpamFeature,
            DegeneratedToken,
            BNR,
            /// <summary>
            /// HashedTokens has no TokenType counterpart, so it cannot be cast to TokenType by
            /// name.
            /// </summary>
            HashedTokens
		}


	}

	#endregion

	#region renraVia.org.JMController.blockList Delegates
namespace blockList
{
		/// <summary>
		/// Which kind of BlockList is provided. WhiteList is used to 
		/// use a local database full of eMail Adresses. With a white list 
		/// all eMails which are not found in the database are treated as 
		/// suspicious. eMails which are found are treated as not sucpicious at 
		/// all.
		/// If you have a BlockList you can choose between black and white.
		/// </summary>
		public enum BlockListType 
		{
			/// <summary>
			/// Is used to tell a software to use a 
			/// local white list to identify junk messages.
			/// Here all possible adresses will be searched for within a local
			/// database. If an adress is not found, the eMail is treaded as suspicious.
			/// </summary>
			whiteList,
			/// <summary>
			/// Is used to tell a software to use a 
			/// local black list to identify junk messages.
			/// Here all possible adresses will be searched for within a local
			/// database. If an adress is found, the eMail is treaded as suspicious.
			/// </summary>
			blackList,
			/// <summary>
			/// This option switches out BlockList Funtions
			/// </summary>
			none,
			BLOCK = blackList, CONTACT = whiteList
		}
}
	#endregion

	#region renraVia.org.JMController.classifying delegates
namespace classifying
{
		/// <summary>
		/// Which level of probability shall be used
		/// </summary>
		public enum TokenLevel
		{
			/// <summary>
			/// use single tokens
			/// </summary>
			SingleToken = 1,
			/// <summary>
			/// use double tokens
			/// </summary>
			DoubleToken,
			/// <summary>
			/// use tripple tokens. This is used to check for very spamishsequences
			/// </summary>
			TrippelToken
		}
		/// <summary>
		/// What kind of Token has been dispatched
		/// </summary>
		public enum TokenType 
		{
			/// <summary>
			/// Normal Words
			/// </summary>
			Word = (int) analysing.TokenizerTokeType.Word,
			/// <summary>
			/// used to tackle messages like "click here". spam driven message
			/// templates
			/// </summary>
			SpamFeature = (int) analysing.TokenizerTokeType.SpamFeature,
			/// <summary>
			/// just as word tokens but converte into lower cases and without 
			/// numbers or special characters
			/// </summary>
			DegeneratedToken = (int) analysing.TokenizerTokeType.DegeneratedToken,
            /// <summary>
            /// Each TokenType value is tied to its TokenizerTokeType value, so casting between the
            /// two keeps the meaning.
            /// </summary>
            BNR = (int) analysing.TokenizerTokeType.BNR,

        }
}
	#endregion

}
