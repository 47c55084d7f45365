/*
 * Pairs a RobinsonCalculator with bands: under 0.25 good, over 0.60 junk, under 0.40 possibly
 * good, over 0.50 possibly junk; with finalClassify's order (junk, good, possible junk, possible
 * good) 0.55 is possibly junk and 0.45 uncertain.
 */
namespace renraVia.org.JMController.compute
{
    public class RobinsonComputer : TokenComputer
    {
        public static string NAME
        {
            get { return "ROBINSON"; }
        }

        public RobinsonComputer(bool FeatureSum) : base(NAME, new RobinsonCalculator(), FeatureSum)
        {
        }

        public override bool IsGood(double probability)
        {
            return probability < 0.25;
        }

        public override bool IsJunk(double probability)
        {
            return probability > 0.60;
        }

        public override bool IsPossibleGood(double probability)
        {
            return (probability < 0.40);
        }

        public override bool IsPossibleJunk(double probability)
        {
            return (probability > 0.50);
        }
    }
}
