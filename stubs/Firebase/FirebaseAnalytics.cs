// Stand-in for Firebase Analytics (not Google's code): no analytics server is reachable here, so a
// logged event is kept in FirebaseAnalytics.logged and printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
	public class Parameter
	{
		public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
		public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
		public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
		public string Name { get; }
		public object Value { get; }
		public override string ToString() { return Name + "=" + Value; }
	}

	public static class FirebaseAnalytics
	{
		/// <summary>Stand-in only: every event logged, as "name(param=value, ...)".</summary>
		public static readonly List<string> logged = new List<string>();

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			string line = name + "(" + string.Join(", ", parameters.Select(p => p.ToString())) + ")";
			logged.Add(line);
			Console.WriteLine("Analytics: " + line);
		}
	}
}
