/*
 * Scans text one character at a time: once the start token has matched, the characters that follow
 * are buffered until a delimiter, and the buffered text is then read once with getContent.
 */
using System;
using System.Text;

namespace renraVia.org.JMController.analysing
{
	/// <summary> Waits for a start token, then collects the following characters
	/// until a delimiter is reached.
	/// </summary>
	public class HTMLParseToken
	{
		private ParseToken _token;
		
		private StringBuilder _fullURL;
		
		private bool _dataMode;
		
		public HTMLParseToken(String token)
		{
			_token = new ParseToken(token);
			_fullURL = new StringBuilder();
		}
		
		/// <summary>
		/// Returns true only on the delimiter that ends a run. Neither the character that completes
		/// the token match nor the delimiter is buffered.
		/// </summary>
		public bool next(char c)
		{
			if (_dataMode)
			{
				switch (c)
				{
					
					case ' ': 					case '"': 					case '\'': 					case '>':  				case '#': 				case '\n': 				case '\r': 				case '\t': 				case ')': 				case '(': 				case '*': 				case '<': 					_dataMode = false;
						
						return true;
					
					default: 						_fullURL.Append(c);
						break;
					
				}
			}
			else if (_token.match(c))
			{
				_dataMode = true;
				_fullURL = new StringBuilder();
			}
			return false;
		}
		
		public bool nextUntil(char c, char until)
		{
			if (_dataMode)
			{
				if (c == until)
				{
					_dataMode = false;
					
					return true;
				}
				else
					_fullURL.Append(c);
			}
			else if (_token.match(c))
			{
				_dataMode = true;
				_fullURL = new StringBuilder();
			}
			return false;
		}
		
		public String getContent()
		{
			if (_fullURL == null)
				return null;
			String s = _fullURL.ToString();
			// Clearing the buffer makes a second call return null until the token matches again.
			_fullURL = null;
			return s;
		}
	}
}
