/*
 * Gives verb attributes one shape: a subclass supplies a name and a value, and Html renders the
 * pair as a markup attribute.
 */
namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Verb attribute extension classes
	/// 
	/// Provides a template for Verb attributes
	/// for typesafe verb parameters
	/// </summary>
	public abstract class VerbAttribute
	{
		protected abstract string Attribute { get; }
		protected abstract string Value { get; }
		public virtual string Html {
			get
			{
				// The leading space lets fragments be appended straight after a tag name, so
				// Attribute "loop" with Value "3" yields  loop="3".
				return " " + Attribute + "=\"" + System.Security.SecurityElement.Escape(Value) + "\"";
			}
		}
	}
}
