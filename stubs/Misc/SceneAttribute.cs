// Stand-in for the [Scene] inspector attribute (not the asset's code): marks a string field as a scene
// name. It changes nothing at run time.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class SceneAttribute : Attribute
{
}
