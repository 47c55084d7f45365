/*
 * Holds tokenizer settings as a TokenLevel plus a set of on/off flags in a BitSet32, indexed by
 * the TokenizerTokeType value. The packed flag integer from AnalyzerSettingData and the level are
 * all the second constructor needs, so Copy rebuilds an independent instance from them.
 */
using System.Text;
using _veltavo.org.util;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.analysing
{
	/// <summary>
	/// Summary description for TokenizerType.
	/// </summary>
	public class TokenizerType
	{
		private BitSet32 _analyzerType;
		private TokenLevel _level;
		
		public bool this[TokenizerTokeType type]
		{
			get { return IsType(type);}
			set {SetType(type,value);}
		}
		
		public bool IsType(TokenizerTokeType type)
		{
			return _analyzerType[(int)type];
		}
		
	    public void SetType(TokenizerTokeType type)
		{
			SetType(type, true);
		}
	
		public void SetType(TokenizerTokeType type, bool state)
		{
			_analyzerType[(int)type] = state;
		}

		public int AnalyzerSettingData
		{
			get{return _analyzerType.Data;}
		}

		public TokenLevel Level
		{
			get{return _level;}
			set{_level = value;}
		}


		/// <summary>
		/// A new instance has only the Word flag set and uses the SingleToken level.
		/// </summary>
		public TokenizerType()
		{
			_analyzerType=new BitSet32();
			SetType(TokenizerTokeType.Word);
			_level = TokenLevel.SingleToken;
		}

		public TokenizerType(TokenLevel level, int analyzerTypeData)
		{
			_level = level;
			_analyzerType=new BitSet32(analyzerTypeData);
		}

		public TokenizerType Copy()
		{
			return new TokenizerType(Level, this._analyzerType.Data);
		}


		/// <summary>
		/// Lists the level and only the BNR, SpamFeature, Degenerated and Hashed flags; other flags
		/// such as Word do not appear.
		/// </summary>
		public override string ToString()
		{
			StringBuilder str = new StringBuilder();

			str.Append(this.Level);

			if(IsType(TokenizerTokeType.BNR))
				str.Append(", BNR");
			if(IsType(TokenizerTokeType.SpamFeature))
				str.Append(", SpamFeature");
			if(IsType(TokenizerTokeType.DegeneratedToken))
				str.Append(", Degenerated");
			if(IsType(TokenizerTokeType.HashedTokens))
				str.Append(", Hashed");
			return str.ToString();
		}

	}
}
