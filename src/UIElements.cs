/*
 * Declares an empty MonoBehaviour component that holds no fields and runs no code.
 */
using UnityEngine;

public class UIElements : MonoBehaviour
{
}
