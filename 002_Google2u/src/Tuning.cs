using UnityEngine;



#if UNITY_EDITOR
using UnityEditor;
#endif

[CreateAssetMenu]
public class Tuning : ScriptableObject
{

}
