/*
 * Keeps good and bad message counts inherited from TokenCount and writes every change straight to
 * the database through UpdateCounter, using the user id and the good or bad name given at
 * construction.
 */
using System;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.database
{
	/// <summary>
	/// Zaehlt die anzahl guter und schlechter nachrichten.
	/// 
	/// SQL Version
	/// </summary>
	public class SQLCounter : TokenCount
	{
		protected internal SQLCounter(SQLManager db, int userID, string good, string bad, int numOfGoodMsg, int numOfBadMsg):base(numOfBadMsg, numOfGoodMsg)
		{
			_db = db;
			_userID = userID;
			_Tgood = good;
			_Tbad = bad;
		}

		private SQLManager _db;
		private int _userID;
		private string _Tgood;
		private string _Tbad;


		public override void GoodMINUS()
		{
			// At zero nothing changes and no update is sent, so this call never drives the count
			// negative.
			if (_numOfGoodMsg > 0)
			{
				_numOfGoodMsg--;
				this._db.UpdateCounter(_userID, -1, _Tgood);
			}
		}
		

		public override void GoodMINUS(int i)
		{
			// A larger i takes the count to zero, and only what was taken is stored.
			if (_numOfGoodMsg > 0)
			{
				i = Math.Min(i, _numOfGoodMsg);
				_numOfGoodMsg -= i;
				this._db.UpdateCounter(_userID, - i, _Tgood);
			}
		}


		public override void BadMINUS()
		{
			if (_numOfBadMsg > 0)
			{
				_numOfBadMsg--;
				this._db.UpdateCounter(_userID, -1, _Tbad);
			}

		}
		public override void BadMINUS(int i)
		{
			if (_numOfBadMsg > 0)
			{
				// Clamped like GoodMINUS(int): with 3 bad messages and i = 5 the count becomes 0
				// and −3 is written.
				i = Math.Min(i, _numOfBadMsg);
				_numOfBadMsg -= i;
				this._db.UpdateCounter(_userID, - i, _Tbad);
			}

		}
		public override void BadPLUS()
		{
			_numOfBadMsg++;
			this._db.UpdateCounter(_userID, 1, _Tbad);
		}
		public override void BadPLUS(int i)
		{
			// Unlike the MINUS methods, adding has no guard and writes i as given.
			_numOfBadMsg += i;
			this._db.UpdateCounter(_userID,  i, _Tbad);
		}
		public override void GoodPLUS()
		{
			_numOfGoodMsg++;
			this._db.UpdateCounter(_userID, 1, _Tgood);
		}
		public override void GoodPLUS(int i)
		{
			_numOfGoodMsg += i;
			this._db.UpdateCounter(_userID, i, _Tgood);
		}


	}
}
