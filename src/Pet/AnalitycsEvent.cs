using System.Collections.Generic;
using Firebase.Analytics;

namespace Pet
{
	/// <summary>
	/// One analytics event: a name and its parameters.
	/// </summary>
	public class AnalitycsEvent
	{
		public string name;
		public List<Parameter> parameters = new List<Parameter>();

		public AnalitycsEvent(string _name)
		{
			name = _name;
		}

		public void AddParameter(Parameter _parameter)
		{
			parameters.Add(_parameter);
		}
	}
} // Pet Namespace
