
/*
 * Defines an ActorException subtype whose two constructors pass their arguments unchanged to the
 * base.
 */
namespace ZenvoNor.Concurrent.Actor
{
	public class ActorStateException : ActorException
	{
		public ActorStateException( string name ) : base(name) {}
		public ActorStateException( string name, string message ) : base(name, message) {}
	}
}
