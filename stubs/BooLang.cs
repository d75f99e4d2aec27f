// Stand-in for the Boo runtime library (Boo.Lang): only what the scripts call.
namespace Boo.Lang {
	/// <summary>Something that can be called with a list of arguments, as a Boo or UnityScript function.</summary>
	public interface ICallable {
		object Call(object[] args);
	}
}
