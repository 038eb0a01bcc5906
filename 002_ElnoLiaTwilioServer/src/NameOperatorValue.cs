/*
 * Holds one filter condition: a field name, a comparison operator and a value, all kept as strings
 * except the operator.
 */
using System.Linq;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Name, Logical Operator, Value struct
	/// 
	/// Used to build C# SQL-like expressions
	/// 
	/// Structure from: http://www.codeproject.com/KB/dotnet/IndexedPropertyGrid.aspx
	/// Logical Operator from: http://www.codeproject.com/KB/dotnet/DBCommandParameters.aspx
	/// </summary>
	public class NameOperatorValue
	{
		public NameOperatorValue()
		{
		}

		public NameOperatorValue(string name, string equalityOperator, string value)
		{
			Name = name;
			// Operator text goes through LogicalOperator, so null or "" become Equal and unknown
			// text becomes Invalid without an error, unlike the collection's Add.
			Operator = LogicalOperator.OperatorValue(equalityOperator);
			Value = value;
		}

		public NameOperatorValue(string name, LogicalOperator.EqualityOperator equalityOperator, string value)
		{
			Name = name;
			Operator = equalityOperator;
			Value = value;
		}

		public string Name { get; set; }
		public LogicalOperator.EqualityOperator Operator { get; set; }
		public string Value { get; set; }
	}
}
