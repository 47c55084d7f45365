/*
 * Persistent counter of the bad and good messages a token appeared in. Each PLUS and MINUS method
 * that changes a count calls Modify, inherited from Persistent, to mark the object as changed.
 * Reset clears both counts without calling Modify.
 */
using System;
using Perst;

namespace renraVia.org.JMController.database
{
	[Serializable]
	public class TokenCount:Persistent
	{
		internal int _numOfBadMsg;
		internal int _numOfGoodMsg;
		
		public TokenCount()
		{
			_numOfBadMsg = 0;
			_numOfGoodMsg = 0;
		}
		
		protected internal TokenCount(int numOfBadMsg, int numOfGoodMsg)
		{
			_numOfBadMsg = numOfBadMsg;
			_numOfGoodMsg = numOfGoodMsg;
		}
		
		public int Good
		{
			get
			{
				return _numOfGoodMsg;
			}
		}
		
		public int Bad
		{
			get
			{
				return _numOfBadMsg;
			}
		}
		
		public int Count
		{
			get
			{
				return _numOfGoodMsg + _numOfBadMsg;
			}
		}

		public virtual void GoodMINUS()
		{
			// At zero both the decrement and Modify are skipped.
			if (_numOfGoodMsg > 0)
			{
				_numOfGoodMsg--;
				Modify();
			}
		}
		
		/// <summary>
		/// The count never goes below zero.
		/// </summary>
		public virtual void GoodMINUS(int i)
		{
			if (_numOfGoodMsg > 0)
			{
				// Example: with good at 3, GoodMINUS(5) gives Math.Max(0, -2) = 0.
				_numOfGoodMsg = Math.Max(0, _numOfGoodMsg - i);
				Modify();
			}
		}

		public virtual void BadMINUS()
		{
			if (_numOfBadMsg > 0)
			{
				_numOfBadMsg--;
				Modify();
			}
		}
		
		public virtual void BadMINUS(int i)
		{
			if (_numOfBadMsg > 0)
			{
				_numOfBadMsg = Math.Max(0, _numOfBadMsg - i);
				Modify();
			}
		}

		public virtual void BadPLUS()
		{
			_numOfBadMsg++;
			Modify();
		}
		
		public virtual void BadPLUS(int i)
		{
			_numOfBadMsg = _numOfBadMsg + i;
			Modify();
		}

		public virtual void GoodPLUS()
		{
			_numOfGoodMsg++;
			Modify();
		}
		
		public virtual void GoodPLUS(int i)
		{
			_numOfGoodMsg = _numOfGoodMsg + i;
			Modify();
		}

		public override String ToString()
		{
			return "good=" + _numOfGoodMsg + " bad=" + _numOfBadMsg;
		}
		
		internal void Reset()
		{
			_numOfGoodMsg = 0;
			_numOfBadMsg = 0;
		}

	}
}
