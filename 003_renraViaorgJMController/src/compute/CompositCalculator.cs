/*
 * Combines several Calculator instances into one by averaging what each returns for the same
 * values.
 */
using System;
using System.Collections;

namespace renraVia.org.JMController.compute
{
	/// <summary>
	/// Summary description for CompositCalculator.
	/// </summary>
	public class CompositCalculator:Calculator
	{
		private ArrayList calculators = null;
		private Calculator summaryCalculator;

		public CompositCalculator()
		{
			calculators= new ArrayList();
			summaryCalculator = new BayesianCalculator();
		}

		public void addCalculator(Calculator calculator)
		{
			calculators.Add(calculator);
		}
		
		/// <summary>
		/// Plain mean: results 0.4 and 0.6 give 0.5. With no calculators added, the double division
		/// 0/0 yields NaN.
		/// </summary>
		protected override double doComputeDoubles(ICollection values)
		{
			double retVal = 0D;
			foreach(Calculator calc in calculators)
			{
				retVal +=calc.compute(values);
			}
			return retVal/calculators.Count;
		}
		

		/// <summary>
		/// Console check that averages a Bayesian and a Robinson result for the values 0.50 and
		/// 0.502.
		/// </summary>
		public static void  test()
		{
			CompositCalculator composit = new CompositCalculator();
			composit.addCalculator(new BayesianCalculator());
			composit.addCalculator(new RobinsonCalculator());
			
			ArrayList list = new ArrayList();
			list.Add(double.Parse(".50"));
			list.Add(double.Parse(".502"));			

			Console.Out.WriteLine("Res ="+composit.compute(list));
		}
	}
}
