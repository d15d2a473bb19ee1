/*
 * Three empty marker attributes for tagging serialized fields; they carry no data.
 */
using UnityEngine;

public class LocKeyAttribute : PropertyAttribute {}


public class ResAttribute : PropertyAttribute { }


public class ResWithLabelAttribute : PropertyAttribute { }
