/*
 * Scans a message text for links and turns each linked host, and its last two labels, into
 * weighted msgToken entries. When asked, it also adds spamFeature entries for the link count, for
 * repeated hosts, or for a body that is nothing but one link. parse resets all per-call state,
 * drives an HTMLParseToken over the text and hands each link to register, which splits it on '@'
 * and passes the parts to registerSingle. registerSingle fills the host and short-host counters
 * and sets domainURL to the latest host; the feature steps at the end read those counters and that
 * field, so they must run after the scan.
 */
using System;
using System.Collections;
using _veltavo.org.util;
using renraVia.org.JMController.database;
using renraVia.org.JMController.classifying;
namespace renraVia.org.JMController.analysing
{
	/// <summary>
	/// Parsing the HTML body for lins (href=)
	/// </summary>
	public class HRefParser
	{	
		private messagePart _part = messagePart.HREF;
		private ArrayList _classified;
		/// <summary>
		/// Counts per full host and per last-two-label host; keys are host strings and values are
		/// boxed ints starting at 1.
		/// </summary>
		private Hashtable _groupDomains;
		private Hashtable _groupShortDomains;
        private featureEarlyPropabState _state;
		/// <summary>
		/// Host of the most recently registered part; null here switches off every feature step in
		/// parse.
		/// </summary>
		private string domainURL;

        public HRefParser(featureEarlyPropabState aState)
        {
            _state = aState;
        }

		/// <summary>
		/// Each call builds a new result list, so lists returned by earlier calls are not touched.
		/// A null text yields an empty list without features.
		/// </summary>
		public IList parse(string data,bool incFeatures,ArrayList HREFS)
		{
			_classified = new ArrayList();
			_groupDomains = new Hashtable();
			_groupShortDomains = new Hashtable();
			domainURL = null;
			int urlCount = 0;
			if(data!=null)
			{
				if(data.Length<1)
					return _classified;
					
				HTMLParseToken token = new HTMLParseToken("http");
				char c = data[0];
				for(int i =0; i<data.Length;i++)
				{
					c = data[i];
					// A percent sign starts a fresh token, dropping any partly matched link.
					if(c=='%')
						token = new HTMLParseToken("http");
					if(token.next(c))
					{
						urlCount++;
						string url = token.getContent();
                        register(url, HREFS);
					}
				}

				// The token may still hold an unfinished link when the text ends; it is counted
				// and registered like the others. A token that found no link holds an empty text.
				string lastURL = token.getContent();
				if(lastURL!=null && lastURL.Length>0)
				{
					urlCount++;
                    register(lastURL, HREFS);
				}
			}		

			// With exactly one link only the single-link check runs; with two or more, the count
			// and repetition features run instead.
			if(incFeatures && urlCount > 0 && domainURL != null)
			{
				if(urlCount==1)
				{
					string bodycmp = data.Trim();
					if (bodycmp.EndsWith("/") || bodycmp.EndsWith(@"\"))
						bodycmp = bodycmp.Substring(0,bodycmp.Length-1);

					string singlecmp = this.domainURL.Trim();
					if (bodycmp.Length > 6 && bodycmp.Length-7 <= singlecmp.Length && bodycmp.Trim().Remove(0,7).Equals(singlecmp))
						_classified.Add(new spamFeature("SINGLE_HREF_ONLY", _state.PROB95));
				}
				else
				{
					registerURLCountFeature("HREF",urlCount);
					registerRepeatingURLFeature();
				}
			}

			return this._classified;
		}

		/// <summary>
		/// Thresholds are cumulative: a host seen 7 times adds URLREPEATED_2, _4 and _6 together.
		/// Short-host counts use the same steps.
		/// </summary>
		private void registerRepeatingURLFeature()
		{
			foreach (string key in this._groupDomains.Keys)
			{
				int Count = (int) _groupDomains[key];
				if (Count>2)
					_classified.Add(new spamFeature("URLREPEATED_2", _state.PROB85));
				if (Count>4)
					_classified.Add(new spamFeature("URLREPEATED_4", _state.PROB90));
				if (Count>6)
					_classified.Add(new spamFeature("URLREPEATED_6", _state.PROB95));
				if (Count>10)
					_classified.Add(new spamFeature("URLREPEATED_10", _state.PROB99));
			}
			foreach (string key in this._groupShortDomains.Keys)
			{
				int Count = (int) _groupShortDomains[key];
				if (Count>2)
					_classified.Add(new spamFeature("URLREPEATED_SHORTDOMAIN_2", _state.PROB85));
				if (Count>4)
					_classified.Add(new spamFeature("URLREPEATED_SHORTDOMAIN_4", _state.PROB90));
				if (Count>6)
					_classified.Add(new spamFeature("URLREPEATED_SHORTDOMAIN_6", _state.PROB95));
				if (Count>10)
					_classified.Add(new spamFeature("URLREPEATED_SHORTDOMAIN_10", _state.PROB95));
			}
		}

		/// <summary>
		/// Only the highest matching band is added. Example: 10 links give URLCOUNT_SOME_HREF at
		/// PROB90. Because parse calls this only with two or more links, a count of 2 adds nothing.
		/// </summary>
		private void registerURLCountFeature(string type,int count)
		{
			if(count>30)
				_classified.Add(new spamFeature("URLCOUNT_VERYMANY_"+type, _state.PROB99));
			else if(count>15)
				_classified.Add(new spamFeature("URLCOUNT_MANY_"+type, _state.PROB95)); 
			else if(count>8)
				_classified.Add(new spamFeature("URLCOUNT_SOME_"+type, _state.PROB90)); 
			else if(count>3)
				_classified.Add(new spamFeature("URLCOUNT_FEW_"+type, _state.PROB85));
			else if(count>2)
				_classified.Add(new spamFeature("URLCOUNT_2_"+type, _state.PROB80));
		}
			
        private void register(string url, ArrayList HREFS)
		{
			if(url != null && url.Length>3 && url.LastIndexOf(".")>0)
			{
				string[] urlParts = url.Split('@');
				foreach(string urlpart in urlParts)
				{
                    registerSingle(urlpart,HREFS);
				}
			}
		}

        /// <summary>
        /// domainURL is overwritten even when the result is null. Hosts are added at PROB90 and
        /// short hosts at PROB80, and the referring URL goes to HREFS when a list is given.
        /// </summary>
        private void registerSingle(string url, ArrayList HREFS)
		{
			domainURL = extractDomainOnly(url);
			if(domainURL != null)
			{
                if (HREFS != null) HREFS.Add(extractReferingURL(url));
				_classified.Add(new msgToken(domainURL, this._part,_state.PROB90));

				int count = 0;
				object cnt = _groupDomains[domainURL];
				if(cnt==null)
					_groupDomains.Add(domainURL,count+1);
				else _groupDomains[domainURL] = ((int)_groupDomains[domainURL]+1);
					
				string mainDomainURL = domainIntoShortDomain(domainURL);
				if(mainDomainURL!=null)
				{	
					_classified.Add(new msgToken(mainDomainURL, this._part,_state.PROB80));
					count = 0;
					cnt = _groupShortDomains[mainDomainURL];
					if(cnt==null)
						_groupShortDomains.Add(mainDomainURL,count+1);
					else _groupShortDomains[mainDomainURL] = ((int)_groupShortDomains[mainDomainURL]+1);
				}
			}
		
		}
		
		private string extractDomainOnly(string fullURL)
		{
			if(fullURL ==null || fullURL.Length<4)
				return null;
			
			string tmp = System.Web.HttpUtility.UrlDecode(fullURL.ToLower());
			//Remove http:// and such
			int idx = tmp.IndexOf("://");
			if(idx<0)
				idx = tmp.IndexOf(":\\\\");
			
			if(idx<0)
				tmp = fullURL;
			else tmp = tmp.Substring(idx+3,tmp.Length-idx-3);
							
			int endIdx = tmp.IndexOfAny(new char[]{'/','\\'});
			
			if(endIdx<1)
				return tmp;
			return tmp.Substring(0,endIdx);
		}
        private string extractReferingURL(string fullURL)
        {
            if (fullURL == null || fullURL.Length < 4)
                return null;

            string tmp = fullURL.ToLower();
            //Remove http:// and such
            int idx = tmp.IndexOf("://");
            if (idx < 0)
                idx = tmp.IndexOf(":\\\\");


            if (idx < 0)
                return null;

            tmp = tmp.Substring(idx + 3, tmp.Length - idx - 3);
            int endidx = tmp.IndexOfAny(new char[] { '?', '=', '&' });
            if (endidx < 1)
                return tmp;
            if (tmp[endidx] == '=' || tmp[endidx] == '&')
            {
                endidx = tmp.IndexOfAny(new char[] { '/', '\\' });
                if (endidx < 1)
                    return tmp;                
            }
            return tmp.Substring(0, endidx);
        }

		/// <summary>
		/// Keeps the last two dot-separated labels: "mail.example.com" gives "example.com", while a
		/// host with a single dot such as "example.com" comes back unchanged.
		/// </summary>
		private string domainIntoShortDomain(string domain)
		{			
			if(domain==null || domain.Length<4)
				return null;
			int dotIdx = domain.LastIndexOf(".");
			if(dotIdx<1)
				return null;
			dotIdx = domain.LastIndexOf(".",dotIdx-1);
			if(dotIdx>0)
				return domain.Substring(dotIdx+1,domain.Length-dotIdx-1);
			return domain;//In this case it is nonsense but we need some return ;)
		}
	}
}
