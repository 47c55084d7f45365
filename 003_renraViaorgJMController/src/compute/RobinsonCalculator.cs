/*
 * Folds a collection of probabilities into one score built from the geometric means of p and of 1
 * − p; test() prints the score for a single 0.8.
 */
using System;
using System.Collections;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.compute
{
	public class RobinsonCalculator : Calculator
	{
		protected override double doComputeDoubles(ICollection values)
		{
            double numVal = 0.0d;
            double x = 1.0d;
            double y = 1.0d;
			double count = (double) values.Count;
			IEnumerator listEnum =  values.GetEnumerator();
			while (listEnum.MoveNext())
			{
				// Each item counts as a classifyer's Probability or a boxed double; an item of any
				// other type reuses the previous numVal.
				object oVal = listEnum.Current;

				if (oVal is classifyer)
				{
					numVal = ((classifyer) oVal).Probability;
				}
				else if (oVal is Double)
				{
					numVal = (double) oVal;
				}

				x *= (1 - numVal);
				y *= numVal;
			}

            // Each indicator is one minus a geometric mean, and their normalised difference is
            // shifted up and halved; e.g. a lone 0.8 gives indicator 0.8, indicator2 0.2, val 0.6,
            // res 0.8.
            double indicator = 1d - System.Math.Pow(x, (1d / count));
			double indicator2 = 1d - System.Math.Pow(y, (1d / count));

			double val = (indicator - indicator2) / (indicator + indicator2);

			double res = (val + 1d) / 2d;

			return res;
		}

        public static void  test()
        {
            RobinsonCalculator rc = new RobinsonCalculator();
            System.Collections.ArrayList al = new System.Collections.ArrayList();
            al.Add(Double.Parse(".80"));
            Console.Out.WriteLine("Res =" + rc.compute(al));
        }
	}
}
