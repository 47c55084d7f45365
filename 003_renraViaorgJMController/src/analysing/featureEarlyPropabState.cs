/*
 * Holds the early probabilities (PROB80 to PROB99) that analysers and matchers give new tokens and
 * features, plus a name and a feature-summary flag. createStateFor picks one of three presets from
 * a database probability. applyNewState copies a preset into an existing instance, so every holder
 * of that reference sees the new values.
 */
using System;
using _veltavo.org.util;

namespace renraVia.org.JMController.analysing
{
	public class featureEarlyPropabState
	{
		// default values
		public double PROB80 = 0.8;
		public double PROB85 = 0.85;
		public double PROB90 = 0.90;
		public double PROB95 = 0.95;
		public double PROB99 = 0.99;
		
		private String _name;
		private bool _useSummary;

		public featureEarlyPropabState(String name, double p80, double p85, double p90, double p95, double p99, bool useSummary)
		{
			_name = name;
			PROB80 = p80;
			PROB85 = p85;
			PROB90 = p90;
			PROB95 = p95;
			PROB99 = p99;
			_useSummary = useSummary;
		}

		/// <summary>
		/// Keeps the field defaults 0.8 to 0.99 and turns the summary on.
		/// </summary>
		public featureEarlyPropabState(String name)
		{
			_name = name;
			_useSummary = true;
		}
		
		public String Name
		{
			get
			{
				return _name;
			}
			
		}
		
		public bool UseFeatureSummary
		{
			get
			{
				return _useSummary;
			}
			
		}
		
		public void applyNewState(featureEarlyPropabState aState)
		{
			// adjust to new state
			Logger.log("featureEarlyPropabState : applyNewState " + aState.Name);
			this._name = aState._name;
			this.PROB80 = aState.PROB80;
			this.PROB85 = aState.PROB85;
			this.PROB90 = aState.PROB90;
			this.PROB95 = aState.PROB95;
			this.PROB99 = aState.PROB99;
			this._useSummary = aState._useSummary;
		}
		
		public static featureEarlyPropabState createStateFor(double databaseProbability)
		{
			// Example: 0.3 gives Neutral, 0.7 gives Moderate, and 0.9 or more gives Strong with
			// the defaults.
			if (databaseProbability < 0.5)
			{
				return new featureEarlyPropabState("Neutral", 0.5, 0.55, 0.6, 0.65, 0.75, false);
			}
			
			if (databaseProbability < 0.9)
			{
				return new featureEarlyPropabState("Moderate", 0.65, 0.7, 0.75, 0.8, 0.9, true);
			}
			
			return new featureEarlyPropabState("Strong");
		}
	}
}
