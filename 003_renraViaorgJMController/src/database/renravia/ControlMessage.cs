using System;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.classifying;
using Perst;

namespace renraVia.org.JMController.database.renravia
{
	/// <summary>
	/// RenraVia Database message.
	/// Records a mail that has already been learned, together with its mood.
	/// 
	/// they serve the purpose of not relearning the very same mail.
	/// 
	/// </summary>
	[Serializable()]
	public class ControlMessage : Persistent
	{
		/// <summary>
		/// The enum values are stored as ints and cast back in the getters.
		/// </summary>
		internal int _type;
		internal long _creationTime;
		internal int _level;
		internal int _tokenizerTypeData;
		
		/// <summary> required for interface  IPersistent!!</summary>
		public ControlMessage():base()
		{
		}
		
        protected internal ControlMessage(mood aType):this()
		{
			_type = (int) aType;
			// Local time ticks. CreationTime rebuilds the DateTime from them.
			_creationTime = System.DateTime.Now.Ticks;
		}
		
		/// <summary>
		/// Also records the tokenizer level and settings, so it is known how the message was
		/// learned.
		/// </summary>
		protected internal ControlMessage(mood aType, TokenizerType tokenizerType):this(aType)
		{
			_level = (int) tokenizerType.Level;
			_tokenizerTypeData = tokenizerType.AnalyzerSettingData;
		}
		
		public mood Type
		{
			get
			{
				return (mood) _type;
			}
			
		}
		
		public TokenLevel Level
		{
			get
			{
				return (TokenLevel) _level;
			}
			
		}
		
		public int TokenizerTypeData
		{
			get
			{
				return _tokenizerTypeData;
			}
			
		}
		
		public System.DateTime CreationTime
		{
			get
			{
				return new System.DateTime(_creationTime);
			}
			
		}
	}
}
