/*
 * Declares an assembly-internal, single-method contract for per-tick updates.
 */
using UnityEngine;

internal interface IController {
	/// <summary>
	/// With no arguments and no result, each implementer works from its own state.
	/// </summary>
	void GameUpdate();
}
