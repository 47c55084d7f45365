/*
 * A serializable classifyer token of type BNR whose every instance gets a hapax probability of 0.5
 * and fixed BIAS and PRECISION values.
 */
using System;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.classifying
{

	[Serializable()]
    public class BNRToken : classifyer
    {
        /// <summary>
        /// Only this constructor lets the caller pick the level. The other two fix it to
        /// SingleToken, and the third also hands an initial probability to the base.
        /// </summary>
        public BNRToken(TokenLevel level, string token, messagePart part)
            : base(level, TokenType.BNR, token, part)
        {
            setHapaxProbability(0.5);
        }
        public BNRToken(string token, messagePart part)
            : base( TokenLevel.SingleToken, TokenType.BNR, token, part)
        {
        setHapaxProbability(0.5);
        }
        public BNRToken(string token, messagePart part, double prob)
            : base(TokenLevel.SingleToken, TokenType.BNR, token, part, prob)
        {
         setHapaxProbability(0.5);
        }
        public override int BIAS
        {
            get { return 1; }
        }
        public override double PRECISION
        {
            get { return 0.999; }
        }
    }
}
