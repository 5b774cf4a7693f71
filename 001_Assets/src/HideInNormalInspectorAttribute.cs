/*
 * Declares an empty PropertyAttribute marker class with no members or data.
 */
using UnityEngine;

public class HideInNormalInspectorAttribute : PropertyAttribute { }
