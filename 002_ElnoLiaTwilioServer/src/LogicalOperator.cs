/*
 * Converts comparison operators between the EqualityOperator enum and their text forms, so filter
 * code can take an operator either way. For the five real operators the two OperatorValue
 * overloads undo each other. Invalid only comes from unrecognised text and turns back into "=".
 * Equal is the first member, so an EqualityOperator property that was never assigned reads as
 * Equal.
 */
using System.ComponentModel;

namespace ElnoLia.TwilioServer
{
/// <summary>
/// Provides a class for dynamic query field op value assignment
/// </summary>
/// <remarks>
/// The purpose of this class is for easier code in the builder
/// that constructs the query based on what's passed in.
/// As you'll see below, these could just be constants or enums
/// </remarks>

	public static class LogicalOperator
	{
		/// <summary>
		/// Defines valid logical operators
		/// </summary>
		public enum EqualityOperator
		{
			[Description("Equal: =")]
			Equal,
			[Description("Greater than or equal to: >=")]
			GreaterOrEqual,
			[Description("Greater than: >")]
			GreaterThan,
			[Description("Less than or equal to: <=")]
			LessOrEqual,
			[Description("Less than: <")]
			LessThan,
			[Description("Invalid - Do not assign")]
			Invalid
		}

		/// <summary>
		/// Returns the verbal value of the equality operator
		/// </summary>
		/// <param name="equalityOperator"></param>
		/// <returns></returns>
		public static string OperatorValue(EqualityOperator equalityOperator)
		{
			switch (equalityOperator)
			{
				case EqualityOperator.Equal:
					return "=";

				case EqualityOperator.GreaterOrEqual:
					return ">=";

				case EqualityOperator.GreaterThan:
					return ">";

				case EqualityOperator.LessOrEqual:
					return "<=";

				case EqualityOperator.LessThan:
					return "<";

				// Invalid, or any undefined cast value, falls back to "=", so
				// OperatorValue(EqualityOperator.Invalid) returns "=" instead of failing.
				default:
					return "=";
			}
		}
		public static EqualityOperator OperatorValue(string arithmeticOperator)
		{
			switch (arithmeticOperator)
			{

				// Empty and null text both mean equality, so a caller may leave the operator out.
				case "=":
				case "":
				case null:
					return EqualityOperator.Equal;

				case ">=":
					return EqualityOperator.GreaterOrEqual;

				case ">":
					return EqualityOperator.GreaterThan;

				case "<=":
					return EqualityOperator.LessOrEqual;

				case "<":
					return EqualityOperator.LessThan;

				// Any other text, such as "=>" or "==", becomes Invalid so callers can reject it;
				// NameOperatorValueCollection.Add throws on it.
				default:
					return EqualityOperator.Invalid;
			}
		}

	}
}
