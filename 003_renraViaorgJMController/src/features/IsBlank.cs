/*
 * Met when the text is empty or only whitespace; null never matches.
 */
using System;
using _veltavo.org.messaging;

namespace renraVia.org.JMController.features	
{

	public class IsBlank : Condition
	{				
		/// <summary>
		/// The fixed marker string is passed to the base as the condition value; the blank check
		/// itself ignores it.
		/// </summary>
		public  IsBlank	() : base ("**isBlank***")
		{							
		}

		/// <summary>
		/// does the message match this condition 
		/// </summary>
		protected override bool doesMatchImp(string toMatch)
		{	
            bool IsBlank = false;

            if (toMatch != null && toMatch.Trim().Length == 0)
            {
                IsBlank = true;
            }

            return IsBlank;
		}

        public override Condition Clone(string conditionValue)
        {
            // The argument is ignored, so every clone carries this condition's own marker value.
            return base.Clone(_value);
        }
    }
}
