/*
 * Value type naming one section of a message. Equality and hashing both use only the name, so two
 * instances built separately for the same section match as keys. The static fields hold the common
 * sections, and get builds a new instance on each call.
 */
using System;

namespace renraVia.org.JMController.database
{
	[Serializable]
	public struct messagePart
	{
		private String _partName;
		
		public static String S_BODY = "BODY";
		public static String S_RECEIVED = "RECEIVED";
		
		public static messagePart BODY = get(S_BODY);
		public static messagePart SUBJECT = get("SUBJECT");
		public static messagePart FEATURES = get("FEATURES");
		public static messagePart TO = get("TO");
		public static messagePart FROM = get("FROM");
		public static messagePart RECEIVED = get(S_RECEIVED);
		public static messagePart HREF = get("HREF");
		
		public messagePart(String name)
		{
			_partName = name;
		}

		public String Name
		{
			get
			{
				return _partName;
			}
		}


		public override bool Equals(System.Object obj)
		{
			return _partName.Equals(((messagePart) obj)._partName);
		}

		public override int GetHashCode()
		{
			return _partName.GetHashCode();
		}

		public static messagePart get(String part)
		{
			return new messagePart(part);
		}
		
		public override String ToString()
		{
			// Example: BODY prints as [BODY], which is the form shown in token descriptions.
			return "[" + _partName + "]";
		}
	}
}
