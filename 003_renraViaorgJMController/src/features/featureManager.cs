using System;
using System.Collections;
using System.IO;
using System.Reflection;
using _veltavo.org.messaging;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.classifying;

namespace renraVia.org.JMController.features
{
	/// <summary>
	/// Holds the features read from the feature files; a feature is a Matcher over Conditions.
	/// 
	/// File format (.knd, version 0.1): one feature a line; empty lines and lines starting with '#'
	/// are skipped. The fields of a line are separated by ';' and read in prefix order: a field
	/// names a Matcher or Condition class of this namespace, and the fields after it are the
	/// arguments of its constructor (the one with the most parameters): a text taken as written for
	/// a string, a further Matcher or Condition for those. A class name ending in '~' makes the
	/// condition ignore case (its text is compared upper-cased). Examples:
	///   SubjectMatcher;ContainsWord~;viagra
	///   SenderMatcher;IsNumeric;TrueCondition
	///   AndMatcher;SubjectMatcher;IsUpperCase;BodyMatcher;ContainsCondition~;click here
	/// </summary>
	public class featureManager
	{
		private ArrayList _features = new ArrayList();
		private featureEarlyPropabState _state;

		public ICollection Features
		{
			get { return _features; }
		}

		/// <summary>
		/// Keeps this instance: the analyser changes it in place when the training grows.
		/// </summary>
		public void setState(featureEarlyPropabState aState)
		{
			_state = aState;
		}

		public ClassifyerMatrix getAllClassifyedFeatures()
		{
			ClassifyerMatrix matrix = new ClassifyerMatrix();
			foreach (Matcher feature in _features)
			{
				matrix.Add(feature.Classifyer(_state));
			}
			return matrix;
		}

		/// <summary>
		/// Adds the classifyer of every feature that matches the message.
		/// </summary>
		public void scan(Message aMessage, ClassifyerMatrix matrix)
		{
			foreach (Matcher feature in _features)
			{
				if (feature.doesMatch(aMessage))
				{
					matrix.Add(feature.Classifyer(_state));
				}
			}
		}

		/// <summary>
		/// Adds the features of the file and returns their number. A line that does not parse throws
		/// a FormatException naming it, and then none of the file's features are added.
		/// </summary>
		public int readFile(string path)
		{
			ArrayList read = new ArrayList();
			string[] lines = File.ReadAllLines(path);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				try
				{
					string[] fields = line.Split(';');
					int pos = 0;
					Matcher feature = (Matcher)create(fields, ref pos);
					if (pos != fields.Length)
					{
						throw new FormatException("too many fields");
					}
					read.Add(feature);
				}
				catch (Exception e)
				{
					throw new FormatException(path + " line " + (i + 1) + ": " + e.Message, e);
				}
			}
			_features.AddRange(read);
			return read.Count;
		}

		private object create(string[] fields, ref int pos)
		{
			string name = fields[pos++].Trim();
			bool ignoreCase = name.EndsWith("~");
			Type type = Type.GetType(typeof(Matcher).Namespace + "." + name.TrimEnd('~'), true);
			if (!typeof(Matcher).IsAssignableFrom(type) && !typeof(Condition).IsAssignableFrom(type))
			{
				throw new FormatException(name + " is neither a Matcher nor a Condition");
			}
			ConstructorInfo ctor = null;
			foreach (ConstructorInfo c in type.GetConstructors())
			{
				if (ctor == null || c.GetParameters().Length > ctor.GetParameters().Length)
				{
					ctor = c;
				}
			}
			ParameterInfo[] parameters = ctor.GetParameters();
			object[] args = new object[parameters.Length];
			for (int i = 0; i < args.Length; i++)
			{
				if (parameters[i].ParameterType == typeof(string))
				{
					args[i] = ignoreCase ? fields[pos++].ToUpper() : fields[pos++];
				}
				else
				{
					args[i] = create(fields, ref pos);
				}
			}
			object result = ctor.Invoke(args);
			if (ignoreCase && result is Condition)
			{
				((Condition)result).CaseSensitive = false;
			}
			return result;
		}
	}
}
