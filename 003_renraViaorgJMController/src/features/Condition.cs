/*
 * Base for string tests. It keeps the original value and a working copy that is upper-cased when
 * matching ignores case. Input is upper-cased the same way before it reaches the subclass's
 * doesMatchImp. Case sensitivity starts on.
 */
using System;

namespace renraVia.org.JMController.features
{
	public abstract class Condition
	{
		public string condition
		{
			set
			{
				// During construction _isSensitive is still true, so _value is the given string
				// unchanged.
				_value = _isSensitive ? value : value.ToUpper();
				_valueOrginale = value;
			}
			
		}
		
		public bool CaseSensitive
		{
			get
			{
				return _isSensitive;
			}
			
			set
			{
				_isSensitive = value;
				if (_isSensitive)
				{
					// Recomputing from the original keeps repeated toggling from losing the
					// value's casing.
					_value = _valueOrginale;
				}
				else
				{
					_value = _valueOrginale.ToUpper();
				}
			}
			
		}
		private bool _isSensitive = true;
		
		protected string _value;
		private string _valueOrginale;
		
		public Condition(string conditionValue)
		{
			condition = conditionValue;
		}
		
		public virtual bool doesMatch(string toMatch)
		{
			if (toMatch == null)
			{
				// Null input goes straight to the subclass so it can decide itself, as IsMissing
				// counts null as a match.
				return doesMatchImp(toMatch);
			}
			
			if (_isSensitive)
			{
				return doesMatchImp(toMatch);
			}
			return doesMatchImp(toMatch.ToUpper());
		}
		
		public virtual Condition Clone(String conditionValue)
		{
			try
			{
				// MemberwiseClone copies the sensitivity, and setting CaseSensitive again
				// upper-cases the new value when case is ignored.
				Condition cl = (Condition) MemberwiseClone();
				cl._value = conditionValue;
				cl._valueOrginale = conditionValue;
				cl.CaseSensitive = this._isSensitive;
				return cl;
			}
			catch(Exception e)
			{
				throw new Exception("Condition Clone", e);
			}
		}
		
		public override String ToString()
		{
			return "c(" + _value + ")";
		}
		
		protected abstract bool doesMatchImp(String toMatch);
	}

}
