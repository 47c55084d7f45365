/*
 * Picks the tokens that feed the final probability from a ClassifyerMatrix, with MatrixRestrict15
 * as the concrete rule.
 */
using System;
using System.Collections;
using renraVia.org.JMController.classifying;
namespace renraVia.org.JMController.compute
{
	/// <summary>
	/// Träger der Hauptkalkukationslogik.
	/// </summary>
	public abstract class DecisionMatrixRestrictor
	{
        public abstract ArrayList restrict(ClassifyerMatrix alltokens);
	}
	
	public class MatrixRestrict15:DecisionMatrixRestrictor
	{
        /// <summary>
        /// Up to 27 distinct tokens, each at most twice, with at most five BNR-type tokens.
        /// </summary>
        public override ArrayList restrict(ClassifyerMatrix alltokens)
        {
		    return getTop(alltokens,27,1,5);
        }
        private ArrayList getTop(ClassifyerMatrix tokens, int size,int maxDuplicate,int maxBNRs)
        {
            ArrayList retVal = new ArrayList(size);
            IEnumerator enumerator = tokens.GetPolaritySortedClassifyers();
            // Walks the tokens in the matrix's polarity order. A dubbed BNR token still uses up
            // the BNR budget, and BNR tokens past the fifth are skipped without logging.
            // Uncalculated tokens are logged but still used.
            while(enumerator.MoveNext() && size>0)
            {
                classifyer cl = (classifyer)enumerator.Current;
                bool add = true;
                if(cl.Type == TokenType.BNR)
                {
                    maxBNRs--;
                    if(maxBNRs<0)
                        add = false;
                }
                if(!cl.BNRDubbed && add)
                {
                    if(!cl.IsCalculated)
                        _veltavo.org.util.Logger.log("MatrixRestrict15",new Exception("Token is not calculated! "+cl));
                    size--;
                    // Copies follow the token's count in the matrix, capped at maxDuplicate+1: a
                    // token seen 5 times adds 2 entries. The list can therefore hold 54 entries,
                    // because size counts only distinct tokens.
                    int copies = tokens[cl];
                    if(copies>maxDuplicate+1)
                        copies=maxDuplicate+1;
                    while(copies>0)
                    {
                        retVal.Add(cl);
                        copies--;
                    }
                }
                else if(cl.Type != TokenType.BNR)
                    _veltavo.org.util.Logger.log("MatrixRestrict15 - BNR : Token dubbed, ignored ="+cl+" BNR p="+cl.BNR);                                    
            }
            return retVal;
        }
	}
}
