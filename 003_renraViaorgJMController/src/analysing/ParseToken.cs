/*
 * Matches a fixed word one character at a time, ignoring case and reading single quotes as double
 * quotes; true marks a complete match.
 */
using System;
namespace renraVia.org.JMController.analysing
{
	public class ParseToken
	{		
		private string _token;
		private int pos=0;
		public ParseToken(string token)
		{
			_token = token.ToLower();
			pos = 0;
		}
		
		public bool match(char c)
		{
			if(c=='\'')
				c = '\"';
			if(_token[pos]==Char.ToLower(c))
			{
				pos++;
				if(_token.Length == pos)
				{
					pos = 0;
					return true;
				}
			}
			else pos = 0;
			return false;
		}
		
	}
}
