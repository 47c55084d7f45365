/*
 * Sets the verdict thresholds for a computer that scores with the combined calculator from
 * CreateBayesionRobinsonCalculator.
 */
namespace renraVia.org.JMController.compute
{
	public class GrahamRobinsonComputer : TokenComputer
	{		
		public static string NAME
		{
			get
			{
				return "GRAHAM_ROBINSON";
			}
		}
		
		private BayesianCalculator bayesian = new BayesianCalculator();
		
		public GrahamRobinsonComputer(bool FeatureSum):base(NAME, Calculator.CreateBayesionRobinsonCalculator(),FeatureSum)
		{}
		
		/// <summary>
		/// Bands: below 0.15 is good, below 0.25 possibly good, above 0.75 possibly junk and above
		/// 0.8 junk. So 0.2 is only possibly good, and 0.25 to 0.75 fits no band.
		/// </summary>
		public override bool IsGood(double probability)
		{
			return (probability<0.15);
		}
		public override bool IsJunk(double probability)
		{
			return (probability>0.8);
		}
		public override bool IsPossibleGood(double probability)
		{
			return (probability<0.25);
		}
		public override bool IsPossibleJunk(double probability)
		{
			return (probability>0.75);
		}
	}
}
