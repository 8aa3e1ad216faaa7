/// <summary>
/// How a ForceGenerator's strength falls off with distance. MinMax: full strength up to
/// FalloffMin, fading linearly to none at FalloffMax and beyond.
/// </summary>
public enum FalloffModes
{
	MinMax
}
