/*
 * Base for calculators, where compute forwards to the subclass's doComputeDoubles; the factory
 * builds a CompositCalculator holding a Bayesian and then a Robinson calculator.
 */
using System.Collections;

namespace renraVia.org.JMController.compute
{
	public abstract class Calculator
	{
		protected abstract double doComputeDoubles(ICollection values);

		public double compute(ICollection values)
		{
			return doComputeDoubles(values);
		}
		
		public static Calculator CreateBayesionRobinsonCalculator()
		{
			CompositCalculator comp = new CompositCalculator();
			comp.addCalculator(new BayesianCalculator());
			comp.addCalculator(new RobinsonCalculator());
			return comp;
		}
	}
}
