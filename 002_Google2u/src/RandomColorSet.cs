/*
 * Color list asset. GetColor picks an entry at random, and the exclusive upper bound of the int
 * Random.Range keeps the index below colors.Length.
 */
using UnityEngine;

[CreateAssetMenu]
public class RandomColorSet : ScriptableObject {

	public Color[] colors;

	public Color GetColor () {
		return colors[Random.Range(0, colors.Length)];
	}
}
