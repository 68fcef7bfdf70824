/*
 * Declares an empty component that also runs in edit mode and holds no state.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OTPB : MonoBehaviour
{
}
