/*
 * Records a token's probability with its good and bad message counts, read once from a TokenCount
 * at construction; later changes to that TokenCount are not reflected.
 */
using System;
using renraVia.org.JMController.database;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.classifying
{
    /// <summary>
    /// Summary description for classifyerProbability.
    /// </summary>
    [Serializable]
    public class ClassifyerProbability
    {
        private double _probability = 0;
        private int _numOfBadMsg;
        private int _numOfGoodMsg;

        public ClassifyerProbability(double probability, TokenCount item)
        {
            _probability = probability;
            _numOfBadMsg = item.Bad;
            _numOfGoodMsg = item.Good;
        }

        public double Probability
        {
            get { return _probability; }
        }

        /// <summary>
        /// Sum of both counts: 3 good and 4 bad give 7.
        /// </summary>
        public int AppearesInMessages
        {
            get { return _numOfGoodMsg + _numOfBadMsg; }
        }

        /// <summary>
        /// Probability is rounded to six decimals for display only.
        /// </summary>
        public override string ToString()
        {
            return "p=" + Math.Round(Probability, 6) + " good=" + _numOfGoodMsg + " bad=" + _numOfBadMsg;
        }
    }
}
