/*
 * Holds the outcome of classifying one message: the probability, the final tokens the decision
 * used, the full ClassifyerMatrix and an optional link list. It can be built complete, or built
 * from the matrix alone and filled in later through the internal setters.
 */
using System.Collections;
using System.Text;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.compute
{
    public class analyseResult
    {
        protected double _probability;
        protected System.Collections.IList _finalTokens;
        protected renraVia.org.JMController.classifying.ClassifyerMatrix _allTokens;
        /// <summary>
        /// Neither constructor sets this; it stays null until HREFS is assigned.
        /// </summary>
        protected System.Collections.IList _HREFS;

        public analyseResult(ClassifyerMatrix allTokens)
        {
            // -1.0 marks a probability that is not yet set; setPropability replaces it.
            _probability = -1.0;
            _allTokens = allTokens;
            _finalTokens = null;
        }

        internal void setPropability(double probability)
        {
            _probability = probability;
        }

        internal void setFinalTokens(IList finalTokens)
        {
            _finalTokens = finalTokens;
        }

        public analyseResult(double probability, IList finalTokens, ClassifyerMatrix allTokens)
        {
            _probability = probability;
            _allTokens = allTokens;
            _finalTokens = finalTokens;
        }

        public double Probability
        {
            get { return _probability; }
        }

        public IList Final
        {
            get { return _finalTokens; }
        }

        public ClassifyerMatrix AllTokens
        {
            get { return _allTokens; }
        }

        /// <summary>
        /// href links 
        /// </summary>
        public IList HREFS
        {
            get { return _HREFS; }
            set { _HREFS = value; }
        }

       /// <summary>
       /// A list with all features which are spam.
       /// </summary>
       public IList Features
       {
           get
           {
               IList Features = new ArrayList();
               // Enumerating the matrix sorts it by polarity, so features come back in that order.
               // A new list is built on every read.
               foreach (classifyer cf in _allTokens)
               {
                   // Only tokens with a negative BIAS and a probability above 0.5 are counted.
                   if (cf.BIAS < 0 && cf.Probability > 0.5)
                   {
                       Features.Add(cf);
                   }
               }
               return Features;
           }
       }   

        public string TokensToString()
        {
            StringBuilder b = new StringBuilder();
            if (_finalTokens != null)
            {
                // Each token is followed by a comma, the last one included; the result is empty
                // when no final tokens are set.
                foreach (classifyer cf in _finalTokens)
                {
                    b.Append(cf.ToString());
                    b.Append(",");
                }
            }
            return b.ToString();
        }

    }
}
