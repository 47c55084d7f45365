/*
 * Combines probabilities naive-Bayes style: values above 0.5 are merged into one product, values
 * below 0.5 into another, and the two results are merged at the end. Entries may be classifyer
 * tokens, read through Probability, or doubles.
 */
using System;
using System.Collections;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.compute
{
	public class BayesianCalculator : Calculator
	{
		protected override double doComputeDoubles(ICollection values)
		{
			return Bayesian(values);
		}

		public static double Bayesian(double a, double b)
		{
			// Example: Bayesian(0.8, 0.8) = 0.64 / (0.64 + 0.04), about 0.941.
			return a * b / (a * b + (1 - a) * (1 - b));
		}
		
		public static double Bayesian(ICollection values)
		{
			double poor = 0.5;
			double rich = 0.5;
			double val = 0;

			foreach (Object aValue in values)
			{
				if (aValue is classifyer)
				{
					val = ((classifyer)aValue).Probability;
				}
				else if (aValue is double)
				{
					val = (double)aValue;
				}

				// A value of exactly 0.5 changes neither side, and an empty collection returns
				// Bayesian(0.5, 0.5) = 0.5.
				if (val > 0.5)
				{
					rich = Bayesian(rich, val);
				}
				else if (val < 0.5)
				{
					poor = Bayesian(poor, val);
				}
			}

			return Bayesian(rich, poor);
		}
		
		public static void test()
		{
			BayesianCalculator calculator = new BayesianCalculator();
			ArrayList values = new ArrayList();
			values.Add(double.Parse(".50"));
			values.Add(double.Parse(".502"));
			// With 0.5 ignored and 0.502 merged into 0.5, this prints 0.502.
			Console.Out.WriteLine("Res =" + calculator.compute(values));
		}
	}
}
