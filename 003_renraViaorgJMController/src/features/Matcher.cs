/*
 * Base for message tests. Each matcher owns a spamFeature token named m{name} in the FEATURES
 * part, and equality and hashing go through that token, so matchers built with the same name are
 * equal.
 */
using System;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.database;
using _veltavo.org.messaging;

namespace renraVia.org.JMController.features
{
	public abstract class Matcher
	{
		protected classifyer _classifyer;
		private String _name;
		
		public Matcher(String name)
		{
			this._name = name;
			_classifyer = new spamFeature("m{" + _name + "}", messagePart.FEATURES);
		}
		
		public classifyer Classifyer(featureEarlyPropabState aState)
		{
			// Each call overwrites the token's early probability with the given state's PROB99 and
			// returns the same token instance.
			_classifyer.setHapaxProbability(aState.PROB99);
			return _classifyer;
		}
		
		public abstract bool doesMatch(Message aMessage);
		
		public override int GetHashCode()
		{
			return _classifyer.GetHashCode();
		}
		
		public override bool Equals(System.Object o)
		{
			return o is Matcher && _classifyer.Equals(((Matcher) o)._classifyer);
		}
	}
}
