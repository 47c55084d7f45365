/*
 * Wraps a Message together with the outcome of analysing it: the analyseResult, a copied
 * probability, the tokenizer settings used, a class and a block-list mark, plus an optional bag of
 * named properties. Mail fields are read through to the wrapped Message. Equality and hashing use
 * only that message, so a wrapper equals another wrapper around an equal message, or the bare
 * message itself. Assigning a new result copies its probability and resets the class and
 * block-list mark, so the class and mark must be set after the result.
 */
using System;
using System.Collections;
using _veltavo.org.messaging;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.compute;
using System.Collections.Specialized;

namespace renraVia.org.JMController
{
	public class ClassifiedMessage : IMessage
	{

		/// <summary>
		/// Backing field for IsInBlockList; updateResult resets it to none every time a result is
		/// applied.
		/// </summary>
		private BlockListType            _BlockListType;
		/// <summary>
		/// Backing field for Class; updateResult resets it to NotClassifyed every time a result is
		/// applied.
		/// </summary>
		private MessageClass _JunkClass;
		private Message      _Message;
		private analyseResult  _result;
		/// <summary>
		/// A copy of the result's Probability taken when the result is applied; a later
		/// setPropability on the same result object does not reach this field.
		/// </summary>
		private double       _propability;
        /// <summary>
        /// Stays null until the first SetProperty creates it, which is why GetProperty and
        /// RemoveProperty check for null first.
        /// </summary>
        private HybridDictionary _dict;
        private TokenizerType _tokenizerType;

        public TokenizerType TokenizerType
        {
            get { return _tokenizerType; } 
        }

        public override bool Equals(object obj)
        {
            if (obj is ClassifiedMessage)
            {
                ClassifiedMessage other = (ClassifiedMessage)obj;
                return Message.Equals(other.Message);

            }
            else if (obj is Message)
            {
                return Message.Equals((Message)obj);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Message.GetHashCode();
        }


		public ClassifiedMessage( Message aMessage, analyseResult  theResult, TokenizerType  type)
		{
          _tokenizerType = type;
		  _Message = aMessage;
          // theResult must not be null, because updateResult reads its Probability; a new wrapper
          // therefore starts as NotClassifyed and not block-listed.
          updateResult(theResult);
		}

		/// <summary>
		/// does update all messages data 
		/// </summary>
		/// <param name="aClassificationResult"></param>
        protected void updateResult(analyseResult aClassificationResult)
		{
           _result = aClassificationResult;
          
           _propability  = aClassificationResult.Probability;			
           // Applying a result clears any earlier classification, so assigning Result through the
           // property also discards Class and IsInBlockList.
           IsInBlockList = BlockListType.none;
           Class = MessageClass.NotClassifyed;           
		}     		

		/// <summary>
		/// The Result
		/// </summary>
        public analyseResult Result
		{
			get{ return _result;}
			set
			{ 							
				updateResult(value);
			}
		}

        public Message Message
		{
			  get{return _Message;}					
		}

		public MessageClass Class
		{
			get{return _JunkClass;}			
			set{_JunkClass = value;}							
		}

		public BlockListType IsInBlockList
		{
			get{return _BlockListType;}
			set{_BlockListType = value;}
		}		

        public double Propability
		{
			get{return _propability;}			
		}
        #region proeprty methods
        /// <summary>
        /// Returns the Property stored under the given name, or null if there is none.
        /// </summary>
        /// <param name="key"></param>
        public object GetProperty(string key)
        {
           if(_dict == null)
           {
               return null;
           }
           // HybridDictionary returns null for an absent key, so a missing property and one stored
           // as null look the same to callers.
           return _dict[key];
        }

        /// <summary>
        /// Sets an property to this list.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="property"></param>
        public void SetProperty(string key, object property)
        {
            if (_dict == null)
            {
                // Created on the first write only, so messages that never get properties carry no
                // dictionary.
                _dict = new HybridDictionary();
            }
 
            _dict[key] = property;
        }

        /// <summary>
        /// Removes a Property with the given name from this message.
        /// </summary>
        /// <param name="key"></param>
        public void RemoveProperty(string key)
        {
            if (_dict == null)
            {
                return;
            }
            // Removing a key that is not present leaves the dictionary unchanged.
            _dict.Remove(key);
        }

        #endregion


        #region delegated methods

        public string BCC
        {
            get { return Message.BCC; }
        }

        public string Body
        {
            get { return Message.Body; }
        }

        public string CC
        {
            get { return Message.CC; }
        }

        public string From
        {
            get { return Message.From; }
        }

        public string FromAdress
        {
            get { return Message.FromAdress; }
        }

        public string GetStrongHashCode()
        {
            return Message.GetStrongHashCode();
        }

        public string Headers
        {
            get { return Message.Headers; }
        }

        public string HTMLBody
        {
            get { return Message.HTMLBody; }
        }

        public Folder ParentFolder
        {
            get { return Message.ParentFolder; }
        }

        public DateTime Received
        {
            get { return Message.Received; }
        }

        public int Size
        {
            get { return Message.Size; }
        }

        public string Subject
        {
            get { return Message.Subject; }
        }

        public string this[string section]
        {
            get { return Message[section]; }
            // Header sections can be read through the wrapper but not written; any assignment
            // throws NotSupportedException.
            set { throw new NotSupportedException(); }
        }

        public string To
        {
            get { return Message.To; }
        }

        public bool UnRead
        {
            get { return Message.UnRead; }
            // Unlike the other delegated members, this one is writable, and the write goes to the
            // wrapped message.
            set { Message.UnRead = value; }
        }

        public ICollection Attachements
        {
            get { return Message.Attachements; }
        }
        #endregion
    }
}
