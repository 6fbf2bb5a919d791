/*
 * A two-value visibility scope. The default value is PRIVATE because its underlying value is 0.
 */
namespace NorneRel.Data
{
	/// <summary>
	/// This is for compatibility between Cloud Code Module scope and
	/// our scope. In Json the initial uppercased letters are lowercased, 
	/// so it translates back and forth
	/// </summary>
    public enum Scope
    {
        PRIVATE,
        PUBLIC
    }
}
