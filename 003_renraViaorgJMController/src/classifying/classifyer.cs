using System;
using System.Text;
using _veltavo.org.util;
using Jcs.Tiger;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// classifyer: Holds able to score himself based on information
	/// stored in the Database calculation.
	/// </summary>
	[Serializable]
	public abstract class classifyer
	{
		/// <summary>
		/// Used as the probability whenever no database calculation is attached.
		/// </summary>
		protected double _HapaxProbability = .4;
		protected String _name;
		
		[NonSerialized]
		private int _id;
		private bool _dubbed = false;
		private TokenType _type = TokenType.Word; // default
		private TokenLevel _level = TokenLevel.SingleToken; // default
		private messagePart _messagePart;
		private BNRToken _BNR = null;
		private Tiger64 tiger = new Tiger64();
		
		[NonSerialized]
		private String _category;
		[NonSerialized]
		private String _uniqeName;
		[NonSerialized]
		private Int64 _hash64;
		[NonSerialized]
		private String _identifyerName;

		private ClassifyerProbability _calculation;
		 		
		public bool BNRDubbed
		{
			set
			{
				_dubbed = value;
			}
			get
			{
				return _dubbed;
			}
		}

		public TokenType Type
		{
			get { return _type; }
			protected set
			{
				this._type = value;
			}
		}

		public TokenLevel Level
		{
			get
			{
				return _level;
			}
			protected set
			{
				this._level = value;
			}
		}

		public messagePart Part
		{
			get
			{
				return _messagePart;
			}
		}
		
		public BNRToken BNR
		{
			get
			{
				return _BNR;
			}
			set
			{
				_BNR = value;
			}
		}

		public classifyer(TokenLevel level, TokenType type, String name, messagePart messagePart, double earlyProb)
			: this(level, type, name, messagePart)
		{
			this._HapaxProbability = earlyProb;
		}
		
		public classifyer(TokenLevel level, TokenType type, String name, messagePart messagePart)
		{
			this._name = name;
			this.Type = type;
			this.Level = level;
			this._messagePart = messagePart;
			_uniqeName = null;
			_category = null;
			// Identity and hash both derive from UniqeName, which keeps GetHashCode consistent
			// with Equals.
			_id = this.UniqeName.GetHashCode();
		}

		public void trancateNameTo48()
		{
			_name = _name.Substring(0, 48);
			// The name caches must be reset, or the old name would stay in identity, hashes and
			// identifyer name. Category does not depend on the name, so it stays cached.
			_uniqeName = null;
			_hash64 = 0;
			_identifyerName = null;
			_id = this.UniqeName.GetHashCode();
		}
		
		public void setHapaxProbability(double prob)
		{
			_HapaxProbability = prob;
		}
		
		public override int GetHashCode()
		{
			// Serialization skips _id, so a deserialized token takes it from UniqeName again.
			if (_id == 0)
				_id = this.UniqeName.GetHashCode();
			return _id;
		}
		
		/// <summary>
		/// Returns string which consits of the following parts:
		/// * Token level (hex), followed by ';'
		/// * Token type (hex), followed by ':'
		/// * messagePart
		/// </summary>
		public String Category
		{
			// Level and type are written as hex integers, followed by the part name.
			get
			{
				if (_category == null)
				{
					StringBuilder category = new StringBuilder();
					category.Append(((int) Level).ToString("X"));
					category.Append(';');
					category.Append(((int) Type).ToString("X"));
					category.Append(':');
					category.Append(_messagePart.Name);
					_category = category.ToString();
				}
				return _category;
			}
		}
		
		/// <summary>
		/// Returns Category+"|name"
		/// </summary>
		public String UniqeName
		{
			get
			{
				if (_uniqeName == null)
				{
					_uniqeName = Category + "|" + _name;
				}
				return _uniqeName;
			}
		}
		
		/// <summary>
		/// Two tokens are equal when level, type, part and name all match.
		/// </summary>
		public override bool Equals(System.Object o)
		{
			if (o == null)
			{
				return false;
			}
			if (!(o is classifyer))
			{
				return false;
			}
			
			classifyer cl = (classifyer) o;
			return this.UniqeName.Equals(cl.UniqeName);
		}
		
		public virtual int BIAS
		{
			get
			{
				return 2;
			}
		}
		
		public virtual double PRECISION
		{
			get
			{
				return 0.99999;
			}
		}
		
		public double HapaxProbability
		{
			get
			{
				return _HapaxProbability;
			}
			
		}
		
		/// <summary>
		/// WARNING: _hasCode has to be 64bit, therefore serialisation /
		/// deserialisation has to be done via byte[] to avoid wrong value transformation.
		/// </summary>
		public Int64 GetHash64()
		{
			// Zero means not yet computed. The hash covers only the name, not the category.
			if (_hash64 == 0)
			{
				byte[] bytes = Converters.ToByteArray(_name);
				bytes = tiger.ComputeHash(bytes);
				_hash64 = BitConverter.ToInt64(bytes, 0);
			}
			return _hash64;
		}
		
		/// <summary>
		/// Shortened name for identifying
		/// </summary>
		public String IdentifyerName
		{
			get
			{
				if (_identifyerName == null)
				{
					_identifyerName = _name;
					// The allowed length grows with the level's integer value at 50 characters per
					// step.
					int end = 50 * ((int) Level);
					if (_name.Length > end)
					{
						_identifyerName = _name.Substring(0, end);
					}
				}
				
				return _identifyerName;
			}
		}

		public String Name
		{
			get
			{
				return _name;
			}
		}

		public ClassifyerProbability Calculation
		{
			get
			{
				return _calculation;
			}
			set
			{
				_calculation = value;
			}
		}

		public bool IsCalculated
		{
			get
			{
				return !(_calculation == null);
			}

		}

		public double Probability
		{
			get
			{
				if (IsCalculated)
				{
					return _calculation.Probability;
				}
				else
				{
					return _HapaxProbability;
				}
			}
		}

		public static implicit operator Double(classifyer cl)
		{
			return cl.Probability;
		}

		public int AppearesInMessages
		{
			get
			{
				if (_calculation == null)
				{
					return 0;
				}

				return _calculation.AppearesInMessages;
			}

		}

		public String ExtendedName
		{
			get
			{
				return ToString();
			}
		}

		public double Polarity
		{
			get
			{
				// 0 for a neutral 0.5, rising to 1 at 0 or 1. For example, 0.8 gives 0.6.
				return System.Math.Abs(1 - (Probability * 2));
			}
		}

		public override String ToString()
		{
			String st = Name + " (part=" + Part + " bias=" + BIAS + " level=" + Level + " type=" + Type + ")";
			if (IsCalculated)
			{
				st = st + " " + Calculation;
			}

			if (BNRDubbed)
			{
				st = st + " Is Dubbed";
			}

			if (BNR != null)
			{
				st = st + " BNR=" + BNR.Name;
			}
			return st;
		}

	}
}
