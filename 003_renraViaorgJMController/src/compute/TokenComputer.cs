/*
 * Turns a ClassifyerMatrix into an analyseResult: the MatrixRestrict15 restrictor selects the
 * final tokens, which are stored on the result and then scored by the Calculator given to the
 * constructor. Subclasses supply the name, the calculator and the four threshold tests that read
 * the resulting probability.
 */
using System;
using renraVia.org.JMController.classifying;
using System.Collections;

namespace renraVia.org.JMController.compute
{
    public abstract class TokenComputer
    {
        private string _name;
        protected Calculator _calculator;
        protected bool _addExtraFeature;
        abstract public bool IsGood(double probability);
        abstract public bool IsJunk(double probability);
        abstract public bool IsPossibleGood(double probability);
        abstract public bool IsPossibleJunk(double probability);
        protected MatrixRestrict15 _restrictor = new MatrixRestrict15();

        public TokenComputer(string name, Calculator calc, bool FeatureSum)
        {
            _name = name;
            _calculator = calc;
            UpdateFeatureUse(FeatureSum);
        }

        public void UpdateFeatureUse(bool FeatureSum)
        {
            _addExtraFeature = FeatureSum;
        }

        public string ALGORITHM_NAME
        {
            get
            {
                return _name;
            }
        }



        /// <summary>
        /// A null matrix gives null rather than an empty result. The probability is computed from
        /// the restricted list, duplicates included, not from the whole matrix.
        /// </summary>
        public analyseResult compute(ClassifyerMatrix allClassifiedTokens)
        {
            if (allClassifiedTokens != null)
            {
                analyseResult ret = new analyseResult(allClassifiedTokens);
                ArrayList tokens = _restrictor.restrict(allClassifiedTokens);
                ret.setFinalTokens(tokens);

                CreateFeatureSUM(ret, tokens);

                double prob = _calculator.compute(tokens);
                ret.setPropability(prob);
                return ret;
            }
            return null;
        }


        protected void CreateFeatureSUM(analyseResult result, IList targetList)
        {
        }

        /// <summary>
        /// Compares values from the explicit double conversion of classifyer and skips null
        /// entries. Null or empty lists give NaN, and a list of only nulls gives positive infinity.
        /// Example: values 0.3, 0.9 and 0.1 give 0.1.
        /// </summary>
        public double findLowest(IList tokens)
        {
            if (tokens == null)
                return Double.NaN;
            if (tokens.Count == 0)
                return Double.NaN;
            double retVal = Double.PositiveInfinity;

            foreach (classifyer cl in tokens)
            {
                if (cl != null)
                {
                    double dbl = (double)cl;
                    if (dbl < retVal)
                        retVal = dbl;
                }

            }
            return retVal;

        }

        /// <summary>
        /// Mirror of findLowest: NaN for a null or empty list, and negative infinity when every
        /// entry is null.
        /// </summary>
        public double findHighest(IList tokens)
        {
            if (tokens == null)
                return Double.NaN;
            if (tokens.Count == 0)
                return Double.NaN;
            double retVal = Double.NegativeInfinity;

            foreach (classifyer cl in tokens)
            {
                if (cl != null)
                {
                    double dbl = (double)cl;
                    if (dbl > retVal)
                        retVal = dbl;
                }
            }
            return retVal;
        }

    }
}
