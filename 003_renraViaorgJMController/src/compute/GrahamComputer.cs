/*
 * Pairs a BayesianCalculator with four probability bands: under 0.01 is good, over 0.99 junk,
 * under 0.15 possibly good and over 0.85 possibly junk; the looser bands contain the strict ones,
 * so callers test IsJunk and IsGood first.
 */
namespace renraVia.org.JMController.compute
{
	public class GrahamComputer : TokenComputer
	{
		public static string NAME
		{
			get
			{
				return "GRAHAM";
			}
		}


		public GrahamComputer(bool FeatureSum)
			: base(NAME, new BayesianCalculator(), FeatureSum)
		{
		}

		public override bool IsGood(double probability)
		{
			return probability < 0.01;

		}

		public override bool IsJunk(double probability)
		{
			return probability > 0.99;

		}

		public override bool IsPossibleGood(double probability)
		{
			return probability < 0.15;

		}

		public override bool IsPossibleJunk(double probability)
		{
			return probability > 0.85;

		}
	}
}
